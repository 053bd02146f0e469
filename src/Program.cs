#region Using Statements
#endregion

namespace AlienRacer1
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game after Run returns releases its graphics and content resources.
            using (ARacerGame game = new ARacerGame())
            {
                game.Run();
            }
        }
    }
}
