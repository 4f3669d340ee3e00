// HostExample: does the host program's part and no more. It loads the host assemblies, creates Net05,
// calls the INetClass member named on its command line with the remaining arguments (a string[]
// parameter takes all the rest) and prints what comes back.
using System;
using System.Linq;
using System.Reflection;
using Net05;

namespace HostExample
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: HostExample <INetClass member> [arguments...]");
                return 2;
            }
            Assembly.Load("Aisino.Fwkp.BusinessObject");
            Assembly.Load("Aisino.Fwkp.Fptk");
            INetClass net = new Net05.Net05();
            MethodInfo method = typeof(INetClass).GetMethod(args[0]);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (type == typeof(string[]))
                {
                    values[i] = args.Skip(i + 1).ToArray();
                }
                else
                {
                    values[i] = i + 1 < args.Length ? Convert.ChangeType(args[i + 1], type) : parameters[i].DefaultValue;
                }
            }
            object result = method.Invoke(net, values);
            Console.WriteLine(result is string[] ? string.Join(Environment.NewLine, (string[])result) : result);
            return 0;
        }
    }
}
