namespace Assets.Scripts.Map
{
    /// <summary>
    /// Starting values for one city; the PlayerCity constructor copies these in.
    /// </summary>
    public class CityFileData
    {
        public int Id;
        public string Name;
        public long Population;
        public Position2 Position;
        public float Height;
        public long TotalFloodHealth; //health the city starts off with in flood damage
        public long TotalStructureHealth; //health the city starts off with in structure damage
    }
}
