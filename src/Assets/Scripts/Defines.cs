/*
 * Holds game-wide constants and enums for cards and friends, plus tables that convert between
 * friend numbers and card character numbers. FriendId2CharaNo indexes an array by friend position,
 * while CharaNo2FriendId looks the character up in a dictionary. The two directions therefore fail
 * differently: an out-of-range friend index throws IndexOutOfRangeException, and a character that
 * is not a friend throws KeyNotFoundException.
 */
using System.Collections.Generic;

public class Defines
{
    // 知り合い人数
    public const int OsmFriendNum = 15;

    // 仲間たちは現在48人です
    public const int CardCharacterMax = (int)CardCharacters.Max - 1;

    // レア度は5段階です
    public const int CardRarityMax = (int)CardRarity.Max;

    // 仲間たちは一枚ずつ5段階なので
    public const int CardKindMax = (CardCharacterMax * CardRarityMax);  //5*48

    // ジェム最大所持数
    public const int JewelMax = 9999;

    // お金最大所持数
    public const int MoneyMax = 99999999;

    // ボム使った数最大所持数
    public const int BombUseCntMax = 9999;

    // クライマックスコンボ最大所持数
    public const int ClimaxComboCntMax = 9999;

    // スコア倍率最大値(%)
    public const int ScoreRateMax = 999;

    //スタミナ全回復までの時間(sec)
    public const int StaminaHealTimeSec = 30 * 60;

    //Facebook接続のタイムアウト時間
    public const float FbConnectionTimeout = 20.0f;

    // 仲間番号
    public enum CardCharacters
    {
        /// <summary>
        /// Numbering starts at 1, so Max lands on 49. CardCharacterMax is then 48 and CardKindMax
        /// is 48 × 5 = 240.
        /// </summary>
        OsirimaeMan = 1,
        OsirimaeViridian,
        OsirimaeOceanBlue,
        OsirimaeWineRed,
        OsirimaeMandarinOrange,
        OsirimaeBabyPink,
        OsirimaeLemonYellow,
        OsirimaeTurquoiseBlue,
        OsirimaeCamel,
        OsirimaeSalmonPink,
        OsirimaeSilverAsh,
        OsirimaeSnowWhite,
        OsirimaeDeepPurple,
        OsirimaeWoman,
        Enemy00,
        Enemy01,
        Enemy02,
        Enemy03,
        Enemy04,
        Enemy05,
        Enemy06,
        Enemy07,
        Enemy08,
        Enemy09,
        Enemy10,
        Enemy11,
        Enemy12,
        Enemy13,
        Enemy14,
        Enemy15,
        Enemy16,
        Enemy17,
        Enemy18,
        Enemy19,
        Enemy20,
        Enemy21,
        Enemy22,
        Enemy23,
        BossA,
        BossB,
        BossC,
        BossD,
        BossF,
        OsirimaeDran,
        BossE,
        BossG,
        OsirimaeBakabon,
        OsirimaePapa,
        /// <summary>
        /// Values are positional, so inserting or reordering members shifts every later number,
        /// including Max, and with it CardCharacterMax, CardKindMax and any stored character
        /// numbers.
        /// </summary>
        Max
    }

    // カードのレア度
    public enum CardRarity
    {
        Common,
        Uncommon,
        Rare,
        SuperRare,
        UltraRare,
        /// <summary>
        /// Max is 5, the rarity count used for CardRarityMax; it is a bound, not a rarity.
        /// </summary>
        Max,
    }

    /// <summary>
    /// Friend numbers run from 0 to 14 and must keep the same order as FriendId2CharaNoTable, which
    /// is indexed by this value; Max (15) is a count, not a friend, and indexing with it throws.
    /// </summary>
    public enum FriendID
    {
        Viridian,           // ビリディアン
        OceanBlue,          // オーシャンブルー
        WineRed,            // ワインレッド
        MandarinOrange,     // マンダリンオレンジ
        BabyPink,           // ベイビーピンク
        LemonYellow,        // レモンイエロー
        TurquoiseBlue,      // ターコイズブルー
        Camel,              // キャメル
        SalmonPink,         // サーモンピンク
        SilverAsh,          // シルバーアッシュ
        SnowWhite,          // スノーホワイト
        DeepPurple,         // ディープパープル
        Dran,               // ドラン
        Bakabon,            // バカボン
        Papa,               // バカボンのパパ
        Max
    }

    /// <summary>
    /// Position i holds the card character for friend i, so these 15 entries follow FriendID order
    /// exactly.
    /// </summary>
    private static readonly CardCharacters[] FriendId2CharaNoTable =
    {
        CardCharacters.OsirimaeViridian,
        CardCharacters.OsirimaeOceanBlue,
        CardCharacters.OsirimaeWineRed,
        CardCharacters.OsirimaeMandarinOrange,
        CardCharacters.OsirimaeBabyPink,
        CardCharacters.OsirimaeLemonYellow,
        CardCharacters.OsirimaeTurquoiseBlue,
        CardCharacters.OsirimaeCamel,
        CardCharacters.OsirimaeSalmonPink,
        CardCharacters.OsirimaeSilverAsh,
        CardCharacters.OsirimaeSnowWhite,
        CardCharacters.OsirimaeDeepPurple,
        CardCharacters.OsirimaeDran,
        CardCharacters.OsirimaeBakabon,
        CardCharacters.OsirimaePapa,
    };

    /// <summary>
    /// Inverse of FriendId2CharaNoTable, covering only the 15 friend characters; OsirimaeMan,
    /// OsirimaeWoman, the enemies and the bosses have no entry.
    /// </summary>
    private static readonly Dictionary<CardCharacters, FriendID> CharaNo2FriendIdTable = new Dictionary<CardCharacters, FriendID>{
        {CardCharacters.OsirimaeViridian,           FriendID.Viridian},
        {CardCharacters.OsirimaeOceanBlue,          FriendID.OceanBlue},
        {CardCharacters.OsirimaeWineRed,            FriendID.WineRed},
        {CardCharacters.OsirimaeMandarinOrange,     FriendID.MandarinOrange},
        {CardCharacters.OsirimaeBabyPink,           FriendID.BabyPink},
        {CardCharacters.OsirimaeLemonYellow,        FriendID.LemonYellow},
        {CardCharacters.OsirimaeTurquoiseBlue,      FriendID.TurquoiseBlue},
        {CardCharacters.OsirimaeCamel,              FriendID.Camel},
        {CardCharacters.OsirimaeSalmonPink,         FriendID.SalmonPink},
        {CardCharacters.OsirimaeSilverAsh,          FriendID.SilverAsh},
        {CardCharacters.OsirimaeSnowWhite,          FriendID.SnowWhite},
        {CardCharacters.OsirimaeDeepPurple,         FriendID.DeepPurple},
        {CardCharacters.OsirimaeDran,               FriendID.Dran},
        {CardCharacters.OsirimaeBakabon,            FriendID.Bakabon},
        {CardCharacters.OsirimaePapa,               FriendID.Papa},
    };

    /// <summary>
    /// Maps a string key to a list of ids; the only key, "bakabon", holds 10 through 19.
    /// </summary>
    public static readonly Dictionary<string, List<int>> EventIdList = new Dictionary<string, List<int>>{
        {"bakabon", 
            new List<int>{
            10,11,12,13,
            14,15,16,17,
            18,19
            }
        }
    };

    /// <summary>
    /// The int is used directly as the array index, so valid input is 0 to 14; for example 12
    /// returns OsirimaeDran.
    /// </summary>
    public static CardCharacters FriendId2CharaNo(int friendID)
    {
        return FriendId2CharaNoTable[friendID];
    }

    public static CardCharacters FriendId2CharaNo(FriendID friendID)
    {
        return FriendId2CharaNoTable[(int)friendID];
    }

    /// <summary>
    /// The int is cast to CardCharacters before the lookup, so 2 (OsirimaeViridian) gives
    /// FriendID.Viridian, while 1 (OsirimaeMan) throws KeyNotFoundException.
    /// </summary>
    public static FriendID CharaNo2FriendId(int charaNo)
    {
        return CharaNo2FriendIdTable[(CardCharacters)charaNo];
    }

    public static FriendID CharaNo2FriendId(CardCharacters charaNo)
    {
        return CharaNo2FriendIdTable[charaNo];
    }
}
