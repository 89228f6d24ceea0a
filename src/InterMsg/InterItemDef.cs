namespace InterMsg
{
    // An item definition. Type ID ranges: 10000-19999 equipment, of which 17xxx magic equipment,
    // 18xxx gem stones and 19xxx yuanshen equipment; 20xxx wings, 21xxx shenqi.
    public class InterItemDef
    {
        public int mTypeID;
        public string mName = string.Empty;
        public int mIconID;
        public int mQuality;
        public int mHoldType;
        public int mNeedParam;
        public int mNeedParam2;
        public int mTeXiao;

        private static readonly string[] ElementNames = { "金", "木", "水", "火", "土" };

        public static bool IsEquipment(int typeID) { return typeID >= 10000 && typeID < 20000; }
        public static bool IsMagicEquipment(int typeID) { return typeID >= 17000 && typeID < 18000; }
        public static bool IsGemStone(int typeID) { return typeID >= 18000 && typeID < 19000; }
        public static bool IsYuanShenEquip(int typeID) { return typeID >= 19000 && typeID < 20000; }
        public static bool IsWingEquip(int typeID) { return typeID >= 20000 && typeID < 21000; }
        public static bool Isshenqi(int typeID) { return typeID >= 21000 && typeID < 22000; }

        // An activated item's name carries its element (rankAttrFlag thousands digit 1-5), e.g. "金·铁剑".
        public string GetInterItemName(InterItem it)
        {
            if (it != null && it.activeFlag == 1)
            {
                int k = it.rankAttrFlag / 1000;
                if (k >= 1 && k <= 5)
                {
                    return ElementNames[k - 1] + "·" + mName;
                }
            }
            return mName;
        }
    }
}
