/*
 * Shows a sequence of story images loaded from a Resources folder and steps through them on taps.
 * LoadPages must be called first: it builds one Image per sprite from a template under
 * StoryObjects and returns the count. OpenStory, CloseStory and CloseStoryWithDestroy do nothing
 * while that count is zero. OpenStory starts at page 1, and OnTouch slides in the next page until
 * the last one, where the close button replaces the next button. A tap on the last page destroys
 * the page objects and hides everything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

// ストーリー用クラス
public class Story : MonoBehaviour
{
	private GameObject _rootObject;
	private GameObject _rootPages;
	private GameObject _pageObject;

	public int CurrentPage { get { return _currentPage; } }
	public bool IsLastPage { get { return _isLastPage; } }

	private bool _isLastPage = false;
	private bool _isExclusive = false;

	// リソースから取得したページ数
	private int _currentPage = 1;
	private int _allPageNum = 1;

	private List<Image> Page = new List<Image>(); // ストーリー画像
											   
	private void Awake()
	{
		_rootObject = transform.FindChild("StoryObjects").gameObject;
		_rootPages = _rootObject.transform.FindChild("Pages").gameObject;
		_pageObject = _rootObject.transform.FindChild("PageObject").gameObject;
	}

	// リソースから画像を取り出し
	public int LoadPages(string resourcesDirName)
	{
		Debug.Log("LoadPages resourcesDirName=" + resourcesDirName);
		//ページをリセット
		Page.Clear();
		// dirpathのリソースから画像を取り出し
		Sprite[] sprites = Resources.LoadAll<Sprite>(resourcesDirName);
		// Sprite names must be integers from 1 to the sprite count. A non-numeric name throws, and
		// a repeated number leaves another page without a sprite.
		_allPageNum = sprites.Length;

		// ページの数だけ生成
		Page = new List<Image>(_allPageNum);
		for (int i = 1; i <= _allPageNum; i++)
		{
			GameObject pageObj = Instantiate(_pageObject) as GameObject;
			pageObj.name = "page" + i;
			pageObj.transform.SetParent(_rootPages.transform);
			// Pages wait off to the left at x -1000; ShowPage tweens them in to x -60 over 0.4
			// seconds.
			pageObj.transform.localPosition = new Vector3(-1000.0f, -4.0f, 0.0f);
			pageObj.transform.localScale = Vector3.one;

			Page.Add(pageObj.GetComponent<Image>());
		}

		// ファイル名に入ってる番号でわけて、画像・サイズ情報をセットする
		foreach (Sprite s in sprites)
		{
			int num = Convert.ToInt32(s.name);
			Page[num - 1].sprite = s;
			Page[num - 1].rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
			Debug.Log("LoadPages num=" + num);
		}

		return _allPageNum;
	}

	public void OpenStory()
	{
		if (_allPageNum <= 0) return;
		CloseStory();
		_rootObject.SetActive(true);

		// ★stage用に流用しているのでボス用に変更する場合はロジックを変更
		_rootObject.transform.FindChild("TouchButton").gameObject.SetActive(true);
		_rootObject.transform.FindChild("TouchCloseButton").gameObject.SetActive(false);

		ShowPage(_currentPage);
		if (_currentPage >= _allPageNum)
		{
			_rootObject.transform.FindChild("TouchButton").gameObject.SetActive(false);
			_rootObject.transform.FindChild("TouchCloseButton").gameObject.SetActive(true);
			_isLastPage = true;
		}
	}

	public void CloseStory()
	{
		// ストーリーが読み込まれてないと何もしない
		if (_allPageNum <= 0) return;

		// 処理用変数を初期化
		_isExclusive = false;
		_isLastPage = false;
		_currentPage = 1;

		// 見えないようにして
		foreach (Image page in Page)
		{
			HidePage(page);
		}

		_rootObject.SetActive(false);
	}

	public void CloseStoryWithDestroy()
	{
		// ストーリーが読み込まれてないと何もしない
		if (_allPageNum <= 0) return;

		// リソースのストーリー画像削除
		foreach (Image page in Page)
		{
			Destroy(page.gameObject);
		}

		CloseStory();
	}

	// 画面をタップした時の処理
	public void OnTouch()
	{
		// 排他
		if (_isExclusive) return;
		// Blocks re-entry while a tap is handled; the flag is cleared at the end.
		_isExclusive = true;

		// 最終ページをタッチしてたらストーリー終了
		if (IsLastPage)
		{
			// A tap on the last page destroys the page objects rather than just hiding them.
			CloseStoryWithDestroy();
		}
		else
		{
			// 現在のページを隠す
			HidePage(_currentPage);

			// ページめくり
			++_currentPage;

			ShowPage(_currentPage);
			if (_currentPage >= _allPageNum)
			{
				_isLastPage = true;

				_rootObject.transform.FindChild("TouchButton").gameObject.SetActive(false);
				_rootObject.transform.FindChild("TouchCloseButton").gameObject.SetActive(true);
			}
		}

		_isExclusive = false;
	}

	private void ShowPage(Image target)
	{
		if (_allPageNum <= 0) return;

		if (target != null)
		{
			target.gameObject.SetActive(true);
			iTween.MoveTo(target.gameObject, iTween.Hash(
				"x", -60,
				"y", -4,
				"islocal", true,
				"easeType", iTween.EaseType.easeOutCirc,
				"time", 0.4f
				));
		}
	}
	private void HidePage(Image target)
	{
		if (target != null)
		{
			target.gameObject.SetActive(false);
		}
	}
	private void ShowPage(int page)
	{
		Debug.Log("ShowPage page=" + page);
		// Pages are numbered from 1, so page 1 is Page[0].
		ShowPage(Page[page - 1]);
	}
	private void HidePage(int page)
	{
		HidePage(Page[page - 1]);
	}
}
