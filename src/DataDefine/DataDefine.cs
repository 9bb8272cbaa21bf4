/*
 * Plain row types for the JSON tables that DatasManager loads: media entries mapping an id to a
 * resource path, scene resource entries and weapon stats, each with a list wrapper class.
 * DatasManager fills the fields by hand, key by key, so a field added here stays at its default
 * until that loader reads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DataDefine
{
	[Serializable]
	public class Media
	{
		public int id;
		/// <summary>
		/// AudioMgr prefixes this with "Audio/" and strips the extension before loading it from
		/// Resources.
		/// </summary>
		public string res_fullpath;
	}

	public class MediaList
	{
		public List< Media > media_list;
	}

	/***********************		场景数据		 ********************************************/
	[Serializable]
	public class SceneRes
	{
		/// <summary>
		/// The key that DatasManager.GetSceneResData matches on.
		/// </summary>
		public int id;
		public string sceneName;
		public string atlas;	//图集
		public string UIPrefabs;
	}
	
	public class SceneResList
	{
		public List<SceneRes> sceneres_list;
	}
	/***********************		武器数据		 ********************************************/

	[Serializable]
	public class Weapon
	{
		/// <summary>
		/// The key that DatasManager.GetWeaponData matches on.
		/// </summary>
		public int id;
		public string name;
		public int level;
		public int nextID;
		public string material;
		public int weapon_type1;
		public int weapon_type2;
		public int weapon_type3;
		public int quality;
		public float power_hp;
		public float power_back;
		public float recoil;
		public float weight;
		public int penetrate;
		public float fireRate;
		public float reload_time;
		public int bullet_type;
		public int bullet_max;
		public float bullet_range;
		public float bullet_speed;
		public int accurate;
		public float aim_time;
		public int throw_guns;
		public int storage;
		public int hold_fire_time;
		public float durationTime;
		public string des;
		public string res_icon_shop;
		public string res_icon_use;
		public string res_ani_drop;
		public string res_ani_use;
		public int bullet_id;
		public string res_ani_shellcase;
		public string res_ani_fire;
		public string res_ani_light;
		public string res_ani_enchanting;
		public string res_ani_enchanting_hd;
		
		public int defaultBullet;
		public int sfx_fire;
		public int sfx_clipout;
		public int sfx_clip;
		public int sfx_reload;

		// 经验
		public int hero_exp_plus;
		// 金币
		public int hero_gold_plus ;
		// 经验
		public int room_exp_plus;
		// 金币
		public int room_gold_plus;

		// 怼伤
		public int hero_bomb_hurt;
	}
	
	public class WeaponList
	{
		public List< Weapon > weapon_list;
	}
	
}
