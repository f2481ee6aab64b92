/*
 * Runs the XSD check for a bill file. The constructor stores file, area, city and type values.
 * Each Require call builds a JSON description of the file and passes it, with a method name, to
 * the area chosen from the city code. CheckXSDIsOk gets the XSD code through RequireQDXSDCode,
 * passes it with the stored values to XSDCheckHelper.ChecXSD, and turns a failure into a message.
 */
using Alvorio.XSDHelper.Bizlogic;
using Newtonsoft.Json;
using System.IO;

namespace Alvorio.XSDHelper
{
    public class XSDCommonHelper
    {
        string _qdFilePath = "";
        string _cityCode = "";
        string _areaCode = "";
        string _projectType = "";
        /// <summary>
        /// _qdType is passed to the checker and chooses the wording of the failure message. The
        /// JSON sent to the area classes carries _projectType instead.
        /// </summary>
        string _qdType = "";
        string _xsdCheckPath = "";
        bool _isZLGL = false;
        ReflectionFunction rf = new ReflectionFunction();
        public XSDCommonHelper(string qdFilePath, string areaCode, string cityCode, string projectType, string qdType, string xsdCheckPath, bool isZLGL=false)
        {
            _qdFilePath = qdFilePath;
            _areaCode = areaCode;
            _cityCode = cityCode;
            _projectType = projectType;
            _qdType = qdType;
            _xsdCheckPath = xsdCheckPath;
            _isZLGL = isZLGL;
        }

        /// <summary>
        /// XSD校验是否合格
        /// </summary>
        /// <returns></returns>
        public string CheckXSDIsOk()
        {
            // This stays "" when the check passes, so an empty result means success.
            string msg = "";
            string xsdCode = RequireQDXSDCode();
            bool isOk = XSDCheckHelper.ChecXSD(_areaCode, _qdFilePath, _qdType, xsdCode, _cityCode, _xsdCheckPath, _projectType);
            if (!isOk)
            {
                // For example, a failed check with _qdType "2" returns "投标清单文件XSD校验没有通过！！". An
                // unlisted type gives only the suffix.
                switch (_qdType)
                {
                    case "1":
                        msg = "招标清单文件";
                        break;
                    case "2":
                        msg = "投标清单文件";
                        break;
                    case "3":
                        msg = "控制价清单文件";
                        break;
                }
                msg += "XSD校验没有通过！！";
            }
            return msg;
        }

        /// <summary>
        /// 获取导入包的版本
        /// </summary>
        /// <returns></returns>
        public string RequireQDVersion()
        {
            // IsZLGL is not set here because, of the area methods shown, only GetXSDCode reads it.
            // Path.GetExtension keeps the leading dot, which the Sichuan .cjz test relies on.
            ProjectJson model = new ProjectJson();
            model.QDAreaCode = _areaCode;
            model.QDFilePath = _qdFilePath;
            model.QDProjectType = _projectType;
            model.QDExtension = Path.GetExtension(_qdFilePath);
            string projectJson = JsonConvert.SerializeObject(model);
            // The area name from GetXSDAreaCode and the method name decide which area's
            // GetQDVersion runs. An unknown city prefix passes "" as the area name.
            return rf.GetInvokeMethod(GetXSDAreaCode(_cityCode), "GetQDVersion", projectJson);
        }

        /// <summary>
        /// 获取要求的导入包xsd代码
        /// </summary>
        /// <returns></returns>
        public string RequireQDXSDCode()
        {
            ProjectJson model = new ProjectJson();
            model.QDAreaCode = _areaCode;
            model.QDFilePath = _qdFilePath;
            model.QDProjectType = _projectType;
            model.QDExtension = Path.GetExtension(_qdFilePath);
            model.IsZLGL = _isZLGL;
            string projectJson = JsonConvert.SerializeObject(model);
            return rf.GetInvokeMethod(GetXSDAreaCode(_cityCode), "GetXSDCode", projectJson);
        }


        /// <summary>
        /// 近Utility中获得XSD校验的城市代码
        /// </summary>
        /// <param name="cityCode"></param>
        /// <returns></returns>
        public string GetXSDAreaCode(string cityCode)
        {
            string xsdCode = "";
            // Only the first two characters of the city code are used; for example, "510100"
            // selects DQSiChuan. The code must be at least two characters long or Substring
            // throws, and an unlisted prefix returns "".
            switch (cityCode.Substring(0, 2))
            {
                case "13"://河北
                    xsdCode = "DQHeBei";
                    break;
                case "21"://辽宁
                    xsdCode = "DQLiaoNing";
                    break;
                case "32"://江苏
                    xsdCode = "DQJiangSu";
                    break;
                case "37"://山东
                    xsdCode = "DQShanDong";
                    break;
                case "43"://湖南
                    xsdCode = "DQHuNan";
                    break;
                case "45"://广西
                    xsdCode = "DQGuangXi";
                    break;
                case "50"://重庆
                    xsdCode = "DQChongQi";
                    break;
                case "51"://四川
                    xsdCode = "DQSiChuan";
                    break;
                case "64"://宁夏
                    xsdCode = "DQNingXia";
                    break;
                default:
                    xsdCode = "";
                    break;
            } 
            return xsdCode;
        }
    }
}
