/*
 * Holds a fixed table of 50 mission definitions in code and hands out the whole array through
 * GetMissionSetting. Each entry pairs a display name with a reward amount and reward kind, a
 * category, a link value and a target count. Within each category the link value chains entries:
 * the first entry of a chain has 0, and each later one carries the number of an earlier entry, so
 * 2 points to 1, 3 to 2, and both 22 and 26 point to 21. The table is built once per component
 * instance when the field initializer runs, and nothing in this class changes it afterwards.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour {

    /// <summary>
    /// Plain data record for one mission. Every field is public and is set only by the constructor
    /// in this file, but any code holding the array can overwrite the fields.
    /// </summary>
    public class MissionSetting
    {
        public enum Kind
        {
            /// <summary>
            /// NONE is pinned to -1 so the real kinds start at zero: cast to int, DEN is 0 and
            /// JEWEL is 1.
            /// </summary>
            NONE = -1,
            DEN,
            JEWEL
        };

        public enum Category
        {
            /// <summary>
            /// With NONE at -1 the categories number from zero upward: CLEAR 0, PLAY 1, CARD 2,
            /// FRIEND 3, POWERUP 4.
            /// </summary>
            NONE = -1,
            CLEAR,
            PLAY,
            CARD,
            FRIEND,
            POWERUP
        };

        /// <summary>
        /// One-based identifier that runs 1 to 50 in array order in the table, so entry number n
        /// sits at index n - 1.
        /// </summary>
        public int number;
        public string name;
        /// <summary>
        /// Reward amount in units of kind. The table uses 5000 to 200000 for DEN entries and 1 to 3
        /// for JEWEL entries.
        /// </summary>
        public int price;
        public Kind kind;
        public Category category;
        /// <summary>
        /// Holds the number of another entry in the same category, or 0 when the entry starts a
        /// chain. The matching constructor parameter is named _condition.
        /// </summary>
        public int conditions;
        /// <summary>
        /// Target count, which grows along each chain, for example 5, 10, 15 up to 50 for the
        /// POWERUP entries.
        /// </summary>
        public int num;

        /// <summary>
        /// Copies each argument into its field without any validation, so duplicate numbers or
        /// links to entries that don't exist are stored as given.
        /// </summary>
        public MissionSetting(int _number, string _name, int _price, Kind _kind, Category _category ,int _condition, int _num)
        {
            number = _number;
            name = _name;
            price = _price;
            kind = _kind;
            category = _category;
            conditions = _condition;
            num = _num;
        }
    }

    /// <summary>
    /// readonly only stops the field from being reassigned; the array slots and the MissionSetting
    /// objects inside it stay writable.
    /// </summary>
    private readonly MissionSetting[] missionSettings = new MissionSetting[]{
            new MissionSetting(1, "ステージ2クリア",5000, MissionSetting.Kind.DEN, MissionSetting.Category.CLEAR, 0, 2),
            new MissionSetting(2, "ステージ4クリア", 10000, MissionSetting.Kind.DEN, MissionSetting.Category.CLEAR, 1, 4),
            new MissionSetting(3, "ステージ6クリア",30000, MissionSetting.Kind.DEN, MissionSetting.Category.CLEAR, 2, 6),
            new MissionSetting(4, "ステージ8クリア", 50000, MissionSetting.Kind.DEN, MissionSetting.Category.CLEAR, 3, 8),
            new MissionSetting(5, "ステージ10クリア", 100000, MissionSetting.Kind.DEN, MissionSetting.Category.CLEAR, 4, 10),
            new MissionSetting(6, "1周クリア", 1,MissionSetting.Kind.JEWEL, MissionSetting.Category.CLEAR, 5, 12),
            new MissionSetting(7, "2周クリア", 1,MissionSetting.Kind.JEWEL, MissionSetting.Category.CLEAR, 6,24),
            new MissionSetting(8, "3周クリア", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.CLEAR, 7, 36),
            new MissionSetting(9, "4面クリア", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.CLEAR, 8, 48),
            new MissionSetting(10, "5周クリア", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.CLEAR, 9, 60),

            new MissionSetting(11, "初出勤",  3,MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 0, 1),

            new MissionSetting(12, "出勤回数5回", 3,MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 11, 5),
            new MissionSetting(13, "出勤回数10回", 3,MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 12, 10),
            new MissionSetting(14, "出勤回数20回", 3,MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 13, 20),
            new MissionSetting(15, "出勤回数50回", 3,MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 14, 50),
            new MissionSetting(16, "出勤回数100回", 3,MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 15, 100),
            new MissionSetting(17, "出勤回数200回", 3,MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 16, 200),
            new MissionSetting(18, "出勤回数500回", 3,MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 17, 500),
            new MissionSetting(19, "出勤回数1000回", 3, MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 18, 1000),
            new MissionSetting(20, "出勤回数2000回", 3, MissionSetting.Kind.JEWEL, MissionSetting.Category.PLAY, 19, 2000),
            
            new MissionSetting(21, "カードおしりダス初購入", 5000,MissionSetting.Kind.DEN,MissionSetting.Category.CARD, 0, 1),
            new MissionSetting(22, "カードおしりダス100枚入手", 30000,MissionSetting.Kind.DEN, MissionSetting.Category.CARD, 21, 100),
            new MissionSetting(23, "カードおしりダス200枚入手", 60000,MissionSetting.Kind.DEN, MissionSetting.Category.CARD, 22, 200),
            new MissionSetting(24, "カードおしりダス500枚入手", 100000,MissionSetting.Kind.DEN, MissionSetting.Category.CARD, 23, 500),
            new MissionSetting(25, "カードおしりダス1000枚入手", 200000,MissionSetting.Kind.DEN, MissionSetting.Category.CARD, 24, 1000),
            new MissionSetting(26, "カードおしりダス42種類入手",2,MissionSetting.Kind.JEWEL, MissionSetting.Category.CARD, 21, 42),
            new MissionSetting(27, "カードおしりダス84種類入手", 2,MissionSetting.Kind.JEWEL, MissionSetting.Category.CARD, 26, 84),
            new MissionSetting(28, "カードおしりダス126種類入手",2,MissionSetting.Kind.JEWEL, MissionSetting.Category.CARD, 27, 126),
            new MissionSetting(29, "カードおしりダス168種類入手",2,MissionSetting.Kind.JEWEL, MissionSetting.Category.CARD, 28, 168),
            new MissionSetting(30, "カードおしりダス全種類入手", 2, MissionSetting.Kind.JEWEL, MissionSetting.Category.CARD, 29, 210),

            new MissionSetting(31, "2人とおしり前フレンドになる", 5000,MissionSetting.Kind.DEN,MissionSetting.Category.FRIEND ,0, 2),
            new MissionSetting(32, "3人とおしり前フレンドになる", 10000,MissionSetting.Kind.DEN,MissionSetting.Category.FRIEND ,31,3),
            new MissionSetting(33, "4人とおしり前フレンドになる", 15000, MissionSetting.Kind.DEN, MissionSetting.Category.FRIEND, 32,4),
            new MissionSetting(34, "5人とおしり前フレンドになる", 20000, MissionSetting.Kind.DEN, MissionSetting.Category.FRIEND, 33,5),
            new MissionSetting(35, "6人とおしり前フレンドになる", 2, MissionSetting.Kind.JEWEL, MissionSetting.Category.FRIEND, 34,6),
            new MissionSetting(36, "7人とおしり前フレンドになる", 40000, MissionSetting.Kind.DEN, MissionSetting.Category.FRIEND, 35,7),
            new MissionSetting(37, "8人とおしり前フレンドになる", 60000,MissionSetting.Kind.DEN,MissionSetting.Category.FRIEND ,36,8),
            new MissionSetting(38, "9人とおしり前フレンドになる", 80000,MissionSetting.Kind.DEN,MissionSetting.Category.FRIEND,37,9),
            new MissionSetting(39, "10人とおしり前フレンドになる", 100000,MissionSetting.Kind.DEN,MissionSetting.Category.FRIEND,38,10),
            new MissionSetting(40, "12人とおしり前フレンドになる", 3,MissionSetting.Kind.JEWEL, MissionSetting.Category.FRIEND, 39,12),

            new MissionSetting(41, "5回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP, 0, 5),
            new MissionSetting(42, "10回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP, 41, 10),
            new MissionSetting(43, "15回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP, 42, 15),
            new MissionSetting(44, "20回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP,43,20),
            new MissionSetting(45, "25回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP, 44, 25),
            new MissionSetting(46, "30回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP, 45, 30),
            new MissionSetting(47, "35回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP, 46, 35),
            new MissionSetting(48, "40回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP, 47, 40),
            new MissionSetting(49, "45回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP, 48, 45),
            new MissionSetting(50, "50回パワーアップ浣腸を打つ", 1, MissionSetting.Kind.JEWEL, MissionSetting.Category.POWERUP, 49, 50),
    };

    // Use this for initialization
    void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Returns the stored array itself, not a copy, so a caller that replaces an element or edits a
    /// setting changes what every later caller sees.
    /// </summary>
    public MissionManager.MissionSetting[] GetMissionSetting()
    {
        return missionSettings;
    }
}
