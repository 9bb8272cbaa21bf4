/*
 * Lazily created singleton that uses LitJson to load three JSON tables, Weapon, Media and
 * SceneRes, from the "datatable/" Resources folder into lists, each cached on first request. A Get
 * call returns a read-only view of the cached list. On the first call it parses the asset instead
 * and adds each row through the matching Add method. A missing asset returns null and leaves the
 * cache unset, so the next call tries again. A Clear call empties and drops a cache so the next
 * Get reloads it. Lookups by id search the cached list directly, so the table must be loaded
 * first.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System.Collections;
using AppConfig;

public class DatasManager
{
	private static DatasManager _instance = null;
	public List<DataDefine.Weapon> list_Weapon;
	public List<DataDefine.Media> list_Media;
	public List<DataDefine.SceneRes> list_SceneRes;
	public bool[] showHallAd;
	// 默认加载路径
	private string filePath = "datatable/";

	public DatasManager()
	{
	}

	public static DatasManager getDataInstance()
	{
		if(_instance == null)
		{
			_instance = new DatasManager();
			return _instance;
		}
		return _instance;
	}

    public bool[] GetShowAdData()
    {
        return showHallAd;
    }
	#region 只读取Json数据 至List
	
	// 建立所有数据表
	public void CreatAllGameDataTable()
	{
		// 武器数据
		GetWeaponsList();
		// 媒体数据
		GetMediaList();
		// 场景数据
		GetSceneResList();
	}
	
	/// <summary>
	/// After this, each table is parsed again from Resources on its next Get call.
	/// </summary>
	public void ClearAllGameDataTable()
	{
		// 武器数据
		ClearWeaponList();
		// 媒体数据
		ClearMediaList();
		// 场景
		ClearSceneResList();
	}
	//==================================       武器          ====================================
	// 获取武器信息大表
	public IList<DataDefine.Weapon> GetWeaponsList()
	{
		// AsReadOnly wraps the list rather than copying it, so callers cannot add to it but see
		// later changes.
		if (null != list_Weapon)
		{
			return list_Weapon.AsReadOnly();
		}
		
		TextAsset asset = (TextAsset)Resources.Load(filePath + "Weapon");
		if (null == asset)
		{
			return null;
		}
		
		JsonData data = JsonMapper.ToObject(asset.text);
		// Rows are taken from the first element of the parsed root, so the row array must come
		// first in the table.
		JsonData rows = data[0];
		// Created before the loop so AddWeaponData, which ignores a null list, accepts the rows.
		list_Weapon = new List<DataDefine.Weapon>();
		for (int i = 0; i < rows.Count; i++)
		{
			DataDefine.Weapon cellWeapon = new DataDefine.Weapon();
			
			// LitJson's explicit int and string casts need a JSON value of exactly that kind, so a
			// number stored as a double or as text here throws.
			cellWeapon.id = (int)rows[i]["id"];
			cellWeapon.name = (string)rows[i]["name"];
			cellWeapon.level = (int)rows[i]["level"];
			cellWeapon.material = (string)rows[i]["material"];
			cellWeapon.weapon_type1 = (int)rows[i]["weapon_type1"];
			cellWeapon.weapon_type2 = (int)rows[i]["weapon_type2"];
			cellWeapon.weapon_type3 = (int)rows[i]["weapon_type3"];
			cellWeapon.quality = (int)rows[i]["quality"];
			// Read with an int cast although the field is a float: the JSON value must be a whole
			// number, and 30 becomes 30f.
			cellWeapon.power_hp = (int)rows[i]["power_hp"];
			// Going through ToString and float.Parse accepts JSON ints and doubles alike: 2
			// becomes "2" and then 2f, 0.5 becomes "0.5" and then 0.5f.
			cellWeapon.power_back = float.Parse(rows[i]["power_back"].ToString());
			cellWeapon.recoil = float.Parse(rows[i]["recoil"].ToString());
			cellWeapon.weight = float.Parse(rows[i]["weight"].ToString());
			cellWeapon.penetrate = (int)rows[i]["penetrate"];
			cellWeapon.fireRate = float.Parse(rows[i]["fireRate"].ToString());
			cellWeapon.reload_time = float.Parse(rows[i]["reload_time"].ToString());
			cellWeapon.bullet_type  = (int)rows[i]["bullet_type"];
			cellWeapon.bullet_max = (int)rows[i]["bullet_max"];
			cellWeapon.bullet_range = float.Parse(rows[i]["bullet_range"].ToString());
			cellWeapon.bullet_speed = float.Parse(rows[i]["bullet_speed"].ToString());
			cellWeapon.accurate = (int)rows[i]["accurate"];
			cellWeapon.aim_time = float.Parse(rows[i]["aim_time"].ToString());
			cellWeapon.throw_guns = (int)rows[i]["throw_guns"];
			cellWeapon.storage = (int)rows[i]["storage"];
			cellWeapon.hold_fire_time = (int)rows[i]["hold_fire_time"];
			cellWeapon.durationTime = float.Parse(rows[i]["durationTime"].ToString());
			cellWeapon.des = (string)rows[i]["des"];
			cellWeapon.res_icon_shop = (string)rows[i]["res_icon_shop"];
			cellWeapon.res_icon_use = (string)rows[i]["res_icon_use"];
			cellWeapon.res_ani_drop = (string)rows[i]["res_ani_drop"];
			cellWeapon.res_ani_use = (string)rows[i]["res_ani_use"];
			cellWeapon.bullet_id = (int)rows[i]["bullet_id"];
			cellWeapon.res_ani_shellcase = (string)rows[i]["res_ani_shellcase"];
			cellWeapon.res_ani_fire = (string)rows[i]["res_ani_fire"];
			cellWeapon.res_ani_light = (string)rows[i]["res_ani_light"];
			cellWeapon.res_ani_enchanting = (string)rows[i]["res_ani_enchanting"];
			cellWeapon.res_ani_enchanting_hd = (string)rows[i]["res_ani_enchanting_hd"];
			cellWeapon.defaultBullet = (int)rows[i]["defaultBullet"];
			cellWeapon.sfx_fire = (int)rows[i]["sfx_fire"];
			cellWeapon.sfx_clip = (int)rows[i]["sfx_clip"];
			cellWeapon.sfx_clipout = (int)rows[i]["sfx_clipout"];
			cellWeapon.sfx_reload = (int)rows[i]["sfx_reload"];
			cellWeapon.hero_exp_plus = (int)rows[i]["hero_exp_plus"];
			cellWeapon.hero_gold_plus = (int)rows[i]["hero_gold_plus"];
			cellWeapon.room_exp_plus = (int)rows[i]["room_exp_plus"];
			cellWeapon.room_gold_plus = (int)rows[i]["room_gold_plus"];
			cellWeapon.hero_bomb_hurt = (int)rows[i]["hero_bomb_hurt"];
			
			AddWeaponData(cellWeapon);
		}
		return list_Weapon.AsReadOnly();
	}
	
	/// <summary>
	/// Adds nothing while no list exists, that is before GetWeaponsList has loaded or after
	/// ClearWeaponList.
	/// </summary>
	public void AddWeaponData(DataDefine.Weapon weaponData)
	{
		if (list_Weapon != null)
		{
			list_Weapon.Add(weaponData);
		}
	}
	
	/// <summary>
	/// Nulls each slot, empties and trims the list, then drops it so the next GetWeaponsList
	/// reloads from Resources.
	/// </summary>
	public void ClearWeaponList()
	{
		if (list_Weapon != null)
		{
			for (int i = 0; i < list_Weapon.Count; i++)
			{
				list_Weapon[i] = null;
			}
			list_Weapon.Clear();
			list_Weapon.TrimExcess();
			list_Weapon = null;
		}
	}
	
	/// <summary>
	/// List.Find gives null when no row matches; the call needs list_Weapon loaded, since it is
	/// used without a null check.
	/// </summary>
	public DataDefine.Weapon GetWeaponData(int id)
	{
		return list_Weapon.Find(delegate(DataDefine.Weapon weapon){
			return weapon.id == id;
		});
	}
	//==================================       媒体数据  ====================================
	// 获取媒体数据
	public IList<DataDefine.Media> GetMediaList()
	{
		// Same caching and loading pattern as the weapon table, reading only id and res_fullpath.
		if (null != list_Media)
		{
			return list_Media.AsReadOnly();
		}
		
		TextAsset asset = (TextAsset)Resources.Load(filePath + "Media");
		if (null == asset)
		{
			return null;
		}
		
		JsonData data = JsonMapper.ToObject(asset.text);
		JsonData rows = data[0];
		list_Media = new List<DataDefine.Media>();
		for (int i = 0; i < rows.Count; i++)
		{
			DataDefine.Media cellMedia = new DataDefine.Media();
			
			cellMedia.id = (int)rows[i]["id"];
			cellMedia.res_fullpath = (string)rows[i]["res_fullpath"];
			
			AddMediaData(cellMedia);
		}
		return list_Media.AsReadOnly();
	}
	
	public void AddMediaData(DataDefine.Media media)
	{
		if (list_Media != null)
		{
			list_Media.Add(media);
		}
	}
	
	/// <summary>
	/// AudioMgr keeps the read-only view it got in Awake. Clearing empties the list under that
	/// view, and a reload makes a new list the view does not follow, so AudioMgr's id lookups find
	/// nothing afterwards.
	/// </summary>
	public void ClearMediaList()
	{
		if (list_Media != null)
		{
			for (int i = 0; i < list_Media.Count; i++)
			{
				list_Media[i] = null;
			}
			list_Media.Clear();
			list_Media.TrimExcess();
			list_Media = null;
		}
	}
	
	/// <summary>
	/// Returns null for an unknown id; list_Media must already be loaded.
	/// </summary>
	public DataDefine.Media GetMediaData(int id)
	{
		return list_Media.Find(delegate(DataDefine.Media media){
			return media.id == id;
		});
	}
	
	//==================================       场景        ==========================================
	// 场景
	public IList<DataDefine.SceneRes> GetSceneResList()
	{
		// Same caching and loading pattern, reading id, sceneName, atlas and UIPrefabs for each
		// row.
		if (null != list_SceneRes)
		{
			return list_SceneRes.AsReadOnly();
		}
		
		TextAsset asset = (TextAsset)Resources.Load(filePath + "SceneRes");
		if (null == asset)
		{
			return null;
		}
		
		JsonData data = JsonMapper.ToObject(asset.text);
		JsonData rows = data[0];
		list_SceneRes = new List<DataDefine.SceneRes>();
		for (int i = 0; i < rows.Count; i++)
		{
			DataDefine.SceneRes cellSceneRes = new DataDefine.SceneRes();
			
			cellSceneRes.id = (int)rows[i]["id"];
			cellSceneRes.sceneName = (string)rows[i]["sceneName"];
			cellSceneRes.atlas = (string)rows[i]["atlas"];
			cellSceneRes.UIPrefabs = (string)rows[i]["UIPrefabs"];

			AddSceneResData(cellSceneRes);
		}
		return list_SceneRes.AsReadOnly();
	}
	
	public void AddSceneResData(DataDefine.SceneRes sceneRes)
	{
		if (list_SceneRes != null)
		{
			list_SceneRes.Add(sceneRes);
		}
	}
	
	public void ClearSceneResList()
	{
		if (list_SceneRes != null)
		{
			for (int i = 0; i < list_SceneRes.Count; i++)
			{
				list_SceneRes[i] = null;
			}
			list_SceneRes.Clear();
			list_SceneRes.TrimExcess();
			list_SceneRes = null;
		}
	}
	
	/// <summary>
	/// Returns null for an unknown id; list_SceneRes must already be loaded.
	/// </summary>
	public DataDefine.SceneRes GetSceneResData(int id)
	{
		return list_SceneRes.Find(delegate(DataDefine.SceneRes sceneRes){
			return sceneRes.id == id;
		});
	}
	
	#endregion
}
