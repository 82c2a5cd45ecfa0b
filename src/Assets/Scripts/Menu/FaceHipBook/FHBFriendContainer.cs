/*
 * Fills one friend card with the friend's name, a title picked by the saved comment index, a face
 * icon and the good marker. It also keeps the friend index so a click handler can read it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class FHBFriendContainer : MonoBehaviour
{
  [SerializeField]
  private Text Coment;
  [SerializeField]
  private Text Name;
  [SerializeField]
  private GameObject Good;
  [SerializeField]
  private Image Icon;

  private int id;
  public int ID { get { return id; } }

  void Start()
  {
    
  }

  void Update()
  {

  }

  public void Initialize(int _id,FHBManager.Replay _replay,bool _good)
  {
    id = _id;
    SetFriend(_replay);
    Good.SetActive(_good);
  }

  void SetFriend(FHBManager.Replay _replay)
  {
    Name.text = _replay.name;
    Coment.text = _replay.title[UserData.Instance.friendComent[_replay.id]];
    var faceTexture = FHBManager.GetFaceTexture((Defines.FriendID)_replay.id);
    // Pivot (0.5, 0) puts the sprite's origin at its bottom centre.
    var _sprite = Sprite.Create(faceTexture, new Rect(0.0f, 0.0f, faceTexture.width, faceTexture.height), new Vector2(0.5f, 0f));
    Icon.sprite = _sprite;
  }

}
