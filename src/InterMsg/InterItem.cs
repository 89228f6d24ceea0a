namespace InterMsg
{
    // One item the character holds: negative positions are worn, 0-99 the bag, 1000-1999 storage.
    public class InterItem
    {
        public int mTypeID;
        public int mPosition;
        public int mZipNum = 1;
        public int mDuration;
        public int mUpgradeCount;
        public int mStone1;
        public int mStone2;
        public int mStone3;
        public int mStone4;
        public int activeFlag;
        public int rankAttrFlag;
        public bool mIsNew;
    }
}
