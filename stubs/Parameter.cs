// Stand-in for the outside FenriTia relay data types.
namespace FenriTia.RelayServices.Data.TCXClones
{
    /// <summary>
    /// A 3CX parameter as the relay answers it.
    /// </summary>
    public class Parameter
    {
        public string Value { get; set; }
    }
}

namespace FenriTia.RelayServices.Data.ClassFiles
{
    /// <summary>
    /// No line calls a type of this namespace; this one only lets its imports resolve.
    /// </summary>
    internal class Placeholder
    {
    }
}
