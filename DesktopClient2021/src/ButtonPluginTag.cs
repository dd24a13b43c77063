/*
 * Extends ButtonTag with a plugin id that stays -1 unless set.
 */
using DesktopClient2021.Models;

namespace DesktopClient2021
{
    public class ButtonPluginTag : ButtonTag
    {
        public int PluginId { get; set; } = -1;
    }
}
