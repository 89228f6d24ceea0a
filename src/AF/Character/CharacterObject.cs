namespace AF.Character
{
    // What every character on the map has: its object type (e.g. 501) and name. InterGhost, the
    // main character and the attack target, builds on it.
    public class CharacterObject
    {
        public int mObjectType;
        public string mName = string.Empty;
    }
}
