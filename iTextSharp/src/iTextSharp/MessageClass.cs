/*
 * Holds one static log4net logger shared by code within this assembly.
 */
namespace iTextSharp
{
	public class MessageClass
    {
		//Initialize Logger
		internal static log4net.ILog ObjLogger =
				log4net.LogManager.GetLogger("");
	}
}
