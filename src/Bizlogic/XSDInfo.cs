using System;
using System.Xml.Schema;
using Alvorio.KF11b.Bizlogic;
using System.Xml.Serialization;

namespace Alvorio.XSDHelper.Bizlogic
{
    public class XSDInfo
    {
        /// <summary>
        /// Private, and no member reads or sets it.
        /// </summary>
        private String xsdcode { get; set; }
    }
}
