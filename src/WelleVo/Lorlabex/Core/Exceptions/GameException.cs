using System;

namespace WelleVo.Lorlabex.Core.Exceptions
{
    /// <summary>
    /// Thrown when game data, such as a level file, cannot be read.
    /// </summary>
    public class GameException : Exception
    {
        public GameException(string message) : base(message)
        {
        }
    }
}
