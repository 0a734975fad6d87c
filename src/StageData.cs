/*
 * Serializable description of one stage: its name, the enemies to spawn, the boss and its kanji
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StageData {
	[Header("Stage Statistics")]
	public string StageName;	
	public List<EnemyEntity> EnemyToSpawn = new List<EnemyEntity>();
	public EnemyEntity BossEntity;
	public List<string> KanjiList = new List<string>();
}
