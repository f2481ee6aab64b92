/*
 * Picks an area-specific class by area code through reflection, falling back to a common class,
 * and creates an instance with its parameterless constructor. It then calls a named public method
 * taking one string and returns the string result. Any failure along the way is logged and yields
 * null.
 */
using System;
using System.Reflection;
using Alvorio.KF11b.Bizlogic.Util;

namespace Alvorio.XSDHelper.Bizlogic
{
    public class ReflectionFunction
    {
        /// <summary>
        /// 反射得到执行类中的方法
        /// </summary>
        /// <param name="areaCode">地区登记代码</param>
        /// <param name="methodName">方法名</param>
        /// <param name="jsonObject">传递进来的执行参数</param>
        /// <returns></returns>
        public string GetInvokeMethod(string areaCode, string methodName, string jsonObject)
        {
            try
            {
                Type type = GetAreaType(areaCode);
                // GetMethod returns null when no public method with exactly one string parameter
                // has this name. Invoke then throws, and the catch below turns that into a logged
                // null result.
                MethodInfo theMethod = type.GetMethod(methodName, new[] { typeof(string) });
                object obj = Activator.CreateInstance(type);
                object[] parameters = new object[] { jsonObject };
                return (string)theMethod.Invoke(obj, parameters);
            }
            catch (Exception ex)
            {
                Log.Write2LogFiles("反射调用方法失败：" + methodName + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return null;
        }
        /// <summary>
        /// 获取类
        /// </summary>
        /// <param name="DQXiaQu"></param>
        /// <returns></returns>
        private Type GetAreaType(string DQXiaQu)
        {
            // Area code "A1" gives "Alvorio.XSDHelper.A1.AreaXSDInfoNew". Without an assembly
            // name, Type.GetType searches only the calling assembly and mscorlib, and returns null
            // when the type is not found.
            string dname = "Alvorio.XSDHelper." + DQXiaQu + ".AreaXSDInfoNew";

            //反射得到实例
            Type dType = System.Type.GetType(dname);

            if (dType != null)
            {
                return dType;
            }
            else
            {
                dType = System.Type.GetType("Alvorio.XSDHelper.Common.AreaXSDInfo");
                return dType;
            }
        }

    }
}
