/*
 * Serializable dialogue for one boss: each conversation names the character who speaks first and
 * holds localization terms for its lines.
 */
using System;
using UnityEngine;

[Serializable]
public struct BossDialogueData
{
	[Serializable]
	public struct Conversation {
		public BossDialogue.CHARACTER startCharacter;
		public   I2ScriptableLocalizationTerm[] lineTable;
	}

	public BossDialogue.CHARACTER boss;
	public Conversation[] conversationTable;
}
