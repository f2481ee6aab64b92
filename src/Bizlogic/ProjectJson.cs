/*
 * Carries the list file path, area code, project type, extension and ZLGL flag as settable
 * properties, with no logic of its own.
 */
namespace Alvorio.XSDHelper.Bizlogic
{
    /// <summary>
    /// 传给地区处理类的清单参数，序列化为JSON后由地区类读取
    /// </summary>
    public class ProjectJson
    {
        public string QDAreaCode { get; set; }
        public string QDFilePath { get; set; }
        public string QDProjectType { get; set; }
        public string QDExtension { get; set; }
        public bool IsZLGL { get; set; }
    }
}
