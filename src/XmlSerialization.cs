using System.Xml;
using System.Xml.Serialization;
using CALRIRIX.GeneralFunctionLibrary.Delegates;


namespace CALRIRIX.GeneralFunctionLibrary
{
	//===========================================
	public delegate void EventSerializerDelegate();

	//===========================================
	public delegate void XmlParserCallback(XmlReader reader);
}
