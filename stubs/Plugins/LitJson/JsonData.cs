// LitJson のスタンドイン: JsonData は型だけ (src の OrderedDictionaryEnumerator が名前を使う)
namespace LitJson
{
	public class JsonData
	{
	}
}
