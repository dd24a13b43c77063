/*
 * Declares an empty class that holds no data and defines no behaviour.
 */
namespace DesktopClient2021.Models
{
    public class ButtonTag
    {
    }
}
