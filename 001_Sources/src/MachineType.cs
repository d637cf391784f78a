namespace Sources
{
    /// <summary>
    /// The garage list a machine sits in: the active lineup or the garage.
    /// </summary>
    public enum MachineType
    {
        IN_GAME = 0,
        IN_GARAGE = 1,
    }
}
