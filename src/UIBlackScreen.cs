/*
 * Shows one full-screen overlay that blocks touches while a reference count is positive, and fades
 * its background sprite's alpha. The instance is built lazily from a prefab under the loading
 * root. A fade raises the block count for its whole run, then lowers it and invokes the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIBlackScreen : MonoBehaviour {
	private static UIBlackScreen s_this;
	public GameObject goBlock;
	public UISprite spriteBg;
	public GameObject goMsg;

	public static UIBlackScreen Instance {
		get {
			if (null == s_this) {
				var go = MonoStaticUI<UIMainRoot>.Instance.AddChild(UIRootType.Loading, "UI/Prefab/TouchBlock_Black");
				s_this = go.GetComponent<UIBlackScreen>();
				s_this.UpdateBlock();
			}
			return s_this;
		}
	}

	void OnDestroy() {
		// Clearing the cached reference makes the next Instance access rebuild the overlay.
		s_this = null;
	}

	int m_blockCount;
	/// <summary>
	/// Each true call must be paired with a false one; two trues and one false keep the block
	/// shown.
	/// </summary>
	public void SetBlock(bool state, bool withMsg = false) {
		if(state) m_blockCount++;
		else m_blockCount--;

		goMsg.SetActive(withMsg);

		UpdateBlock();
	}

	public void UpdateBlock() {
		bool isBlock = 0 < m_blockCount;
		if(goBlock.activeSelf != isBlock) goBlock.SetActive(isBlock);
	}

	public void SetAlpha(float alpha) {
		spriteBg.alpha = alpha;
	}

	public void SetColor(Color cr) {
		spriteBg.color = cr;
	}

	public void SetBlack() {
		spriteBg.color = Color.black;
	}

	public void SetWhite() {
		spriteBg.color = Color.white;
	}

	public void BeginFadein(bool fadein, Action onFin = null) {
		// Snapping alpha to the start value here keeps the first frame correct during the
		// coroutine's one-frame wait.
		SetAlpha(fadein ? 0 : 1);
		StartCoroutine(backgroundFadeinProcess(fadein, kFadeinDuration, onFin));
	}

	const float kFadeinDuration = 0.15f;
	IEnumerator backgroundFadeinProcess(bool fadein, float duration, Action fn) {
		SetBlock(true);
		float from = fadein ? 0 : 1;
		float to = fadein ? 1 : 0;
		yield return null;
		yield return StartCoroutine( GlobalUtils.CustomTweenValue(SetAlpha, duration, from, to));
		yield return new WaitForEndOfFrame();
		SetBlock(false);
		if(fn != null) fn();
	}
}
