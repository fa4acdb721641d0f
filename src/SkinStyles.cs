/*
 * The sixteen values run 0..15 in declaration order, so reordering members shifts every style
 * index.
 */
using UnityEngine;

// Indices into mainSkin.customStyles.
public enum SkinStyles {
	GUITextCenter,
	GUITextCenterBold,
	GUILeftArrow,
	GUIRightArrow,
	LevelSelectLabel,
	MenuBigCentred,
	MenuMed,
	MenuSmall,
	PlayerSettings,
	Score2BoxD,
	Score2BoxX,
	ScoreBigCentred,
	ScoreBoxA,
	ScoreBoxB,
	ScoreBoxC,
	Tooltip
}
