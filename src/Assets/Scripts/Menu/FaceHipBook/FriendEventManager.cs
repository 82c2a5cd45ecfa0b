/*
 * Holds each friend's event dialogue, indexed by friend ID, and loads the friends' stand-up
 * sprites into a static cache. LoadSprite starts one asset bundle load per requested friend. Each
 * load adds to a shared counter when its sprite is ready or already cached, and LoadSprite yields
 * until the counter reaches the request count. GetSprite then reads the cache until UnloadSprite
 * drops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendEventManager : MonoBehaviour 
{
  /// <summary>
  /// Holds one friend's display name, the line shown when the friend joins, and a second line. The
  /// array's order matches the friend IDs the event menu indexes it with.
  /// </summary>
  public class FriendEventSetting
  {
    public string name;
    public string serifEvent;
    public string serifList;

    public FriendEventSetting(string _name, string _serifEvent, string _serifList)
    {
      name = _name;
      serifEvent = _serifEvent;
      serifList = _serifList;
    }
  }

  readonly FriendEventSetting[] friendEventSettings = new FriendEventSetting[]
  {
    new FriendEventSetting("おしり前ビリジアン","オレ、おしり前ビリジアン。オレとおまえ、おしり、前にある。オレとおまえ、フレンド。","おまえ、カードおしりダス、オレに、くれる。オレは、うれしいと思う。"),
    new FriendEventSetting("おしり前オーシャンブルー","やあ、キミはボクと同じ、漆黒の丘(おしり)に立つ天使(ルシフェル)。よろしく。","やあ、ボクにプレゼントだって？キミは漆黒の狭間(おしり)に輝く天使(ルシフェル)。"),
    new FriendEventSetting("おしり前ワインレッド","あら、アタイ好みのカワイイ坊や。久々に、おしりが火照るわ。","物で気を惹こうなんて…男の人っていつもそう。でも…アタイ、嫌いじゃないわ、そういうの。"),
    new FriendEventSetting("おしり前マンダリンオレンジ","パパが、おしりが前にある人に悪い人はいないって言ってた。フレンドになろうよ。","カードおしりダス？食べられないけど、もらっておくよ。"),
    new FriendEventSetting("おしり前ベビーピンク","おにいちゃん、こんにちわ！あたしと、フレンドになろ！","プレゼントをくれるの！？おにいちゃん、だぁいすきっ！"),
    new FriendEventSetting("おしり前レモンイエロー","オッス、オラおしり前レモンイエロー！オラ、おしりがわくわくしてきたぞ！","サンキューな！これからはこのカードおしりダスが、仲間の印だあ！"),
    new FriendEventSetting("おしり前ターコイズブルー","きしきしきし、オイラとフレンドになって、損は無いでやんすよ。きっしっし。","きしし、助かるよ。このご恩はいつか必ず返すでゲスよ。きしきしきし。"),
    new FriendEventSetting("おしり前キャメル","よお、男と男の出会いに言葉はいらねえ。おしりが向き合えばフレンドだ。そうだろ？","へっ、泣かせるじゃねえか！旦那の家に、おしりじゃない方を向けて寝られねえな！"),
    new FriendEventSetting("おしり前サーモンピンク","ヘイ、ジャパニーズ！ビーマイフレンド、カモーン！","ヘイ、ギブミーカードオシリダス！アイアム、カードオシリダスクレイジー！"),
    new FriendEventSetting("おしり前シルバーアッシュ","2人のおしりが向き合う確率…360×360=129,600分の1。フレンドになるということです。","ありがとうございます。βエンドルフィンが分泌されるのを感じます。"),
    new FriendEventSetting("おしり前スノーホワイト","おぬし、戦友のおしりによお似とる…。わしのためにフレンドになってくれんかの。","天は人も我も同一に愛し給ふ故、我を愛する心を以て人を愛する也…！"),
    new FriendEventSetting("おしり前ディープパープル","あんた、さっきからチラチラ見てたでしょ。いいわ、フレンドになってあげる。","いいわ、もらってあげる。か、勘違いしないでよね！べつに、そういうんじゃないんだから！"),
    new FriendEventSetting("おしり前ドラン","世田谷区のラグナロクを阻止するため、ボクも一緒に戦うよ！","プレゼントありがとう！おかげで、ラグナロクを阻止できそうな気がするよ！"),
    new FriendEventSetting("おしり前バカボン","おしりを前にして、バカボンジュ～ル！なのダ！","わあ！おじさん、ありがとうなのダ！"),
    new FriendEventSetting("おしり前バカボンのパパ","おしりが後ろの反対に賛成なのだ！","プレゼント？わしはプレジデントになりたいのだ。"),
  };

  public FriendEventSetting[] GetEventSetting()
  {
    return friendEventSettings;
  }

  //Sprite
  private static Sprite[] loadSpriteArray = null;
  /// <summary>
  /// Set back to zero at the start of each LoadSprite call, and shared by every load that call
  /// starts.
  /// </summary>
  private static int loadedCnt = 0;
  /// <summary>
  /// Maps a friend ID to the number in its asset file name, which is the ID plus 2.
  /// </summary>
  private static readonly Dictionary<int, int> FriendID2Sprite = new Dictionary<int, int>(){
      {0, 2},
      {1, 3},
      {2, 4},
      {3, 5},
      {4, 6},
      {5, 7},
      {6, 8},
      {7, 9},
      {8, 10},
      {9, 11},
      {10, 12},
      {11, 13},
      {12, 14},
      {13, 15},
      {14, 16}
  };


  void Start () {
	
	}
	
	void Update () {
	
	}

  public static IEnumerator LoadSprite(int[] indexArray)
  {
    // The cache is sized by friend count and created only when absent, so sprites loaded earlier
    // are kept until UnloadSprite.
    if (loadSpriteArray == null)
    {
      loadSpriteArray = new Sprite[Defines.OsmFriendNum];
    }
    loadedCnt = 0;

    for (int i = 0; i < indexArray.Length; i++)
    {
      // D2 pads the number to two digits: friend 0 maps to 2 and loads ui_club_chara_02.
      string filename = "ui_club_chara_" + string.Format("{0:D2}", FriendID2Sprite[indexArray[i]]);
      LoadSpriteRoutine(filename, indexArray[i]);
    }

    // Waits a frame at a time until each requested index has counted itself, whether it was
    // already cached or newly loaded.
    while (loadedCnt < indexArray.Length)
    {
      yield return null;
    }
    yield break;
  }

  public static void LoadSpriteRoutine(string filename, int indx)
  {
    if (loadSpriteArray[indx] != null)
    {
      loadedCnt++;
      return;
    }

    AssetBundleManager.LoadAssetStart(filename, (AssetBundle assetBundle) => 
    {
      Texture2D texture2d = assetBundle.mainAsset as Texture2D;
      // Uses the bundle's main asset as the texture and wraps the whole image in a centre-pivot
      // sprite.
      loadSpriteArray[indx] = Sprite.Create(
          texture2d,
          new Rect(0.0f, 0.0f, texture2d.width, texture2d.height),
          new Vector2(0.5f, 0.5f)
      );
      loadedCnt++;
    }, true);
  }

    public static void UnloadSprite()
    {
        loadSpriteArray = null;
    }

    public static Sprite GetSprite(int indx)
    {
      // Returns null before any load, after UnloadSprite, and for an index outside the cache.
      if (loadSpriteArray == null)
      {
        return null;
      }

      if (indx < 0 || indx >= loadSpriteArray.Length)
      {
        return null;
      }

      return loadSpriteArray[indx];
    }
}
