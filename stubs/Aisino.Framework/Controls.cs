// Stand-in for the host program's controls (Aisino.Framework.Plugin.Core.Controls): plain Label and TextBox.
using System.Windows.Forms;

namespace Aisino.Framework.Plugin.Core.Controls
{
    public class AisinoLBL : Label
    {
    }

    public class AisinoTXT : TextBox
    {
    }

    public class TextBoxRegex : TextBox
    {
    }
}
