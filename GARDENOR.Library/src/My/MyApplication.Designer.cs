using System.CodeDom.Compiler;
using System.ComponentModel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Devices;

using ApplicationServices = Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;

namespace GARDENOR.Library.My
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GeneratedCode("MyTemplate", "8.0.0.0")]
    internal class MyApplication : ApplicationServices.ApplicationBase {
    
        public MyApplication() {
        }
    }
}
