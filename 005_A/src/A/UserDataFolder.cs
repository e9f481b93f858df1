/*
 * Returns the per-user local application data path with the text from StringTable.Get(3148)
 * appended directly.
 */
using System.Windows.Forms;

namespace A {
    public class UserDataFolder
    {
        public UserDataFolder ()
        {
        }

        public static string GetPath ()
        {
            return Application.LocalUserAppDataPath + StringTable.Get(3148);
        }
    }
}
