using System.Collections.Generic;

namespace InterMsg
{
    // A character record from the server; mItems maps the boxed int position to its InterItem.
    public class InterGhost : AF.Character.CharacterObject
    {
        public Dictionary<object, object> mItems = new Dictionary<object, object>();
        public int mAllce;
        public int mAttackMode;
        public int mGameMoney;
        public int mVCoin;
        public int mGemStone;
        public int mGender;
        public int mJob;
        public int mLevel;
        public int mRebornLevel;
        public int mHp;
        public int mMaxHp;
        public int mMp;
        public int mMaxMp;
        public long mLoadtime;
    }
}
