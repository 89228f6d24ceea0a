namespace InterMsg
{
    // The map the main character is on, as the server last named it.
    public class InterMap
    {
        public string mMap_ID = string.Empty;
    }
}
