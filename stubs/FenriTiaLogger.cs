// Stand-in for the outside FenriTia logger: writes each error as one line to standard error.
using System;

namespace FenriTia.Logging
{
    public static class FenriTiaLogger
    {
        public static void WriteError(Exception ex, string source, string message)
        {
            Console.Error.WriteLine("{0}: {1} {2}: {3}", source, message, ex.GetType().Name, ex.Message);
        }
    }
}
