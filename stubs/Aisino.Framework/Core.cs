// Stand-in for the host program's core services (Aisino.Framework.Plugin.Core):
// the device factory, the host's exception type, and messages and errors written to standard error.
using System;
using Aisino.FTaxBase;

namespace Aisino.Framework.Plugin.Core
{
    public class TaxCardFactory
    {
        private static readonly TaxCard taxCard = new TaxCard();

        public static TaxCard CreateTaxCard()
        {
            return taxCard;
        }
    }

    public class BaseException : Exception
    {
    }

    public class ExceptionHandler
    {
        public static void HandleError(Exception exception)
        {
            Console.Error.WriteLine(exception.Message);
        }
    }

    public class MessageManager
    {
        public static void ShowMsgBox(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
