using System.Windows.Forms;
using System.Xml.Serialization;

using ZalriDor.VoiceMorph;
using ZalriDor.MediaUtility;

using ZalriDor.Glue;
using ZalriDor.UI.Controls;

namespace A
{
}
