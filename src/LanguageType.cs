/*
 * Lists the supported languages; Max follows the last one, so it equals their count.
 */
using UnityEngine;

// 言語
public enum LanguageType{
	Korea,
	Japan,
	English,
	china,

	Max
}
