/*
 * Reads a list file's version and XSD code through XSDCommonHelper, then validates it, printing
 * each result and returning 0 when the check message is empty, 1 when it is not, and 2 when there
 * are too few arguments.
 */
using System;

namespace Alvorio.XSDHelper.Example
{
    /// <summary>
    /// 读出一个清单文件的版本和XSD代码并校验它
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 6)
            {
                Console.WriteLine("usage: Alvorio.XSDHelper.Example.exe qdFile areaCode cityCode projectType qdType xsdFolder [isZLGL]");
                return 2;
            }
            // The seventh argument is optional, and bool.Parse accepts only true or false in any
            // case, throwing on anything else.
            bool isZLGL = args.Length > 6 && bool.Parse(args[6]);
            XSDCommonHelper helper = new XSDCommonHelper(args[0], args[1], args[2], args[3], args[4], args[5], isZLGL);
            Console.WriteLine("version: " + helper.RequireQDVersion());
            Console.WriteLine("xsd code: " + helper.RequireQDXSDCode());
            string msg = helper.CheckXSDIsOk();
            Console.WriteLine("check: " + (msg == "" ? "passed" : msg));
            return msg == "" ? 0 : 1;
        }
    }
}
