namespace AlienRacer1.Collision
{
    /// <summary>
    /// The lap markers of a circuit, in the order a lap passes them.
    /// </summary>
    public enum CheckpointType
    {
        Startfinish1,
        Startfinish2,
        Startfinish3,
        Track1,
        Track2
    }
}
