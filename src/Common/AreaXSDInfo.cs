using Alvorio.KF11b.Bizlogic.Util;


namespace Alvorio.XSDHelper.Common
{
    /// <summary>
    /// 这个类不是抽象类而是小类，目的是为了不影响单机版
    /// 每个地区有一个继承自该类的实现类
    /// </summary>
    public class AreaXSDInfo
    {

        /// <summary>
        /// 获取文件中的清单版本,工程量清单和投标清单中的获取方式不一样
        /// </summary>
        /// <returns></returns>
        public virtual string ReadQD(string JsonObject)
        {

            return "";
        }

        #region GetQDVersion
        /// <summary>
        /// 获取清单版本
        /// </summary>
        /// <param name="JsonObject"></param>
        /// <returns></returns>
        public virtual string GetQDVersion(string JsonObject)
        {
           
            // The base version is empty, which makes GetXSDCode overrides fall through to no
            // match.
            return "";
        }
        #endregion

        #region GetXSDCode
        /// <summary>
        /// 获取导入包的xsd代码
        /// </summary>
        /// <param name="JsonObject"></param>
        /// <returns></returns>
        public virtual string GetXSDCode(string JsonObject)
        {
            // An empty code is the result for any region without an override.
            return "";
        }
        #endregion
    }
}
