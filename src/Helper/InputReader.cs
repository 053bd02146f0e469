namespace AlienRacer1.Helper
{
    /// <summary>
    /// The input service the game registers before its scene initialises. The scene reads the devices
    /// itself, so the service only has to be there.
    /// </summary>
    public class InputReader
    {
    }
}
