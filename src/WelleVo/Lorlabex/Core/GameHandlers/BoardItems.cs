/*
 * A named SafeDictionary type mapping BoardItemKeys to integer values.
 */
namespace WelleVo.Lorlabex.Core.GameHandlers
{
    public class BoardItems : SafeDictionary<BoardItemKeys, int>
    {
    }
}
