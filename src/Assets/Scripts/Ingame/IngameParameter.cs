/*
 * Holds balance values for the player, the player's guns and bombs, regular enemies, bosses and
 * enemy bullets, built from the SD tables that Net.DBManager provides. Load reads those tables
 * into fresh nested parameter objects, or calls Clear to null everything when the tables are not
 * loaded yet. Callers read results through the Get methods. The indexed getters return null for a
 * missing array or an out-of-range index instead of throwing, and every getter returns null before
 * a successful Load, so callers must handle null.
 */
using UnityEngine;

public class IngameParameter : ScriptableObject
{
	/// <summary>
	/// Player tuning. The field initializers are only defaults, because Load overwrites all eight
	/// fields: the three base values from the ingame parameter row and the five increments from the
	/// power-up table.
	/// </summary>
	[System.Serializable]
	public class PlayerParam
	{
		[SerializeField]
		private float	_shotInc		= 0.1f;
		[SerializeField]
		private float	_healthInc		= 0.03f;
		[SerializeField]
		private float	_regenInc		= 0.02f;
		[SerializeField]
		private	float	_specialInc		= 0.02f;
		[SerializeField]
		private float	_bonusInc		= 0.02f;

		[SerializeField]
		private float	_healthBase		= 150;
		[SerializeField]
		private float	_specialMax		= 100;
		[SerializeField]
		private float	_healDelay		= 3.0f;

		public float ShotInc
		{
			get { return this._shotInc; }
			set { this._shotInc = value; }
		}

		public float HealthInc
		{
			get { return this._healthInc; }
			set { this._healthInc = value; }
		}

		public float RegenInc
		{
			get { return this._regenInc; }
			set { this._regenInc = value; }
		}

		public float SpecialInc
		{
			get { return this._specialInc; }
			set { this._specialInc = value; }
		}

		public float BonusInc
		{
			get { return this._bonusInc; }
			set { this._bonusInc = value; }
		}

		public float HealthBase
		{
			get { return this._healthBase; }
			set { this._healthBase = value; }
		}

		public float SpecialMax
		{
			get { return this._specialMax; }
			set { this._specialMax = value; }
		}

		public float HealDelay
		{
			get { return this._healDelay; }
			set { this._healDelay = value; }
		}
	};

	/// <summary>
	/// One gun's shot settings. Load creates one per slot in a nine-entry array indexed by
	/// player_guns.playerGun_Type and sets all five fields from the shot table row at that index.
	/// </summary>
	[System.Serializable]
	public class PlayerGunParam
	{
		[SerializeField]
		private int		_damage		= 50;
		[SerializeField]
		private float	_speed		= 40;
		[SerializeField]
		private float	_reloadTime	= 0.1f;
		[SerializeField]
		private float	_onTime		= 0.5f;
		[SerializeField]
		private float	_offTime	= 0.2f;

		public int Damage
		{
			get { return this._damage; }
			set { this._damage = value; }
		}

		public float Speed
		{
			get { return this._speed; }
			set { this._speed = value; }
		}

		public float ReloadTime
		{
			get { return this._reloadTime; }
			set { this._reloadTime = value; }
		}

		public float OnTime
		{
			get { return this._onTime; }
			set { this._onTime = value; }
		}

		public float OffTime
		{
			get { return this._offTime; }
			set { this._offTime = value; }
		}
	}

	/// <summary>
	/// Used for both the wide bomb and the straight bomb. The fields have no initializers, so any
	/// field that Load does not assign stays zero, and Load assigns no alive time to the wide bomb.
	/// </summary>
	[System.Serializable]
	public class PlayerBombParam
	{
		[SerializeField]
		private int		_damage;
		[SerializeField]
		private float	_aliveTime;

		[SerializeField]
		private int		_damageStrong;
		[SerializeField]
		private float	_aliveTimeStrong;

		public int Damage
		{
			get { return this._damage; }
			set { this._damage = value; }
		}

		public float AliveTime
		{
			get { return this._aliveTime; }
			set { this._aliveTime = value; }
		}

		public int DamageStrong
		{
			get { return this._damageStrong; }
			set { this._damageStrong = value; }
		}

		public float AliveTimeStrong
		{
			get { return this._aliveTimeStrong; }
			set { this._aliveTimeStrong = value; }
		}
	}

	/// <summary>
	/// Stats for one kind of regular enemy. The array holding these is indexed directly by
	/// ActorManager.enemyAsset, and Load fills all six fields from the enemy status row with the
	/// same index.
	/// </summary>
	[System.Serializable]
	public class NormalEnemyParam
	{
		[SerializeField]
		private float	_speed				= 1;
		[SerializeField]
		private float	_health				= 10;
		[SerializeField]
		private int		_score				= 100;
		[SerializeField]
		private float	_collideDamage		= 5;
		[SerializeField]
		private float	_healthLvUp			= 5;
		[SerializeField]
		private float	_progressPoint      = 2;

		public float Speed
		{
			get { return this._speed; }
			set { this._speed = value; }
		}

		public float Health
		{
			get { return this._health; }
			set { this._health = value; }
		}

		public int Score
		{
			get { return this._score; }
			set { this._score = value; }
		}

		public float CollideDamage
		{
			get { return this._collideDamage; }
			set { this._collideDamage = value; }
		}

		public float HealthLvUp
		{
			get { return this._healthLvUp; }
			set { this._healthLvUp = value; }
		}

        public float ProgressPoint
        {
            get { return this._progressPoint; }
            set { this._progressPoint = value; }
        }
	}

	/// <summary>
	/// Boss stats. They are stored in an array indexed by an enemyAsset value minus boss_Start, so
	/// the value boss_Start itself maps to slot 0.
	/// </summary>
	[System.Serializable]
	public class SpecialEnemyParam
	{
		[SerializeField]
		private float	_speed				= 1;
		[SerializeField]
		private float	_health				= 10;
		[SerializeField]
		private int		_score				= 2000;
		[SerializeField]
		private float	_healthLvUp			= 5;
		[SerializeField]
		private float	_collideDamage		= 25;

		public float Speed
		{
			get { return this._speed; }
			set { this._speed = value; }
		}

		public float Health
		{
			get { return this._health; }
			set { this._health = value; }
		}

		public int Score
		{
			get { return this._score; }
			set { this._score = value; }
		}

		public float HealthLvUp
		{
			get { return this._healthLvUp; }
			set { this._healthLvUp = value; }
		}

		public float CollideDamage
		{
			get { return this._collideDamage; }
			set { this._collideDamage = value; }
		}
	}

	/// <summary>
	/// Enemy bullet settings, with a speed and a reload for each difficulty but one Damage shared
	/// by all of them. Only Damage has a nonzero initializer, and Load sets every field.
	/// </summary>
	[System.Serializable]
	public class EnemyBulletParam
	{
		[SerializeField]
		private float _speedEasy;
		[SerializeField]
		private float _speedNormal;
		[SerializeField]
		private float _speedHard;
		[SerializeField]
		private float _reloadEasy;
		[SerializeField]
		private float _reloadNormal;
		[SerializeField]
		private float _reloadHard;
		[SerializeField]
		private int _damage = 20;

		public int Damage
		{
			get { return this._damage; }
			set { this._damage = value; }
		}

		public float SpeedEasy
		{
			get { return this._speedEasy; }
			set { this._speedEasy = value; }
		}
		public float SpeedNormal
		{
			get { return this._speedNormal; }
			set { this._speedNormal = value; }
		}
		public float SpeedHard
		{
			get { return this._speedHard; }
			set { this._speedHard = value; }
		}

		public float ReloadEasy
		{
			get { return this._reloadEasy; }
			set { this._reloadEasy = value; }
		}
		public float ReloadNormal
		{
			get { return this._reloadNormal; }
			set { this._reloadNormal = value; }
		}
		public float ReloadHard
		{
			get { return this._reloadHard; }
			set { this._reloadHard = value; }
		}
	}

	/// <summary>
	/// None of these fields carries SerializeField, so Unity does not save them with the asset.
	/// They start null, and only a successful Load fills them.
	/// </summary>
	private PlayerParam				_playerParamData;
	private PlayerGunParam[]		_playerGunData;
	private PlayerBombParam			_playerWideBombData;
	private PlayerBombParam			_playerStraightBombData;
	private NormalEnemyParam[]		_normalEnemyParamArray;
	private SpecialEnemyParam[]		_specialEnemyParamArray;
	private EnemyBulletParam		_enemyBulletData;

	public PlayerParam GetPlayerParam()
	{
		return _playerParamData;
	}

	/// <summary>
	/// Uses the enum's numeric value as the array index. A null array, a negative value, or a value
	/// at or past the length returns null. With the nine entries Load builds, values 0 to 8 succeed
	/// and 9 returns null.
	/// </summary>
	public PlayerGunParam GetPlayerGunParam(player_guns.playerGun_Type _type)
	{
		if (_playerGunData == null)
		{
			return null;
		}
		if (_type < 0)
		{
			return null;
		}
		if ((int)_type >= _playerGunData.Length)
		{
			return null;
		}
		return _playerGunData[(int)_type];
	}

	public PlayerBombParam GetWideBombParam()
	{
		return this._playerWideBombData;
	}

	public PlayerBombParam GetStraightBombParam()
	{
		return this._playerStraightBombData;
	}

	/// <summary>
	/// Follows the same bounds rules as the gun lookup and uses the enum value directly as the row
	/// index. The enemyAsset order must therefore match the row order of the enemy status table for
	/// each kind to get its own stats.
	/// </summary>
	public NormalEnemyParam GetNormalEnemyParam(ActorManager.enemyAsset enemy)
	{
		if (_normalEnemyParamArray == null)
		{
			return null;
		}
		if (enemy < 0)
		{
			return null;
		}
		
		if ((int)enemy >= _normalEnemyParamArray.Length)
		{
			return null;
		}
		return _normalEnemyParamArray[(int)enemy];
	}

	public SpecialEnemyParam GetSpecialEnemyParam(ActorManager.enemyAsset boss)
	{
		if (_specialEnemyParamArray == null)
		{
			return null;
		}
		// Shifts the enum so that bosses start at zero: boss_Start + 2 reads slot 2, and any value
		// below boss_Start gives a negative index and returns null.
		int index = (int)boss - (int)ActorManager.enemyAsset.boss_Start;
		if (index < 0)
		{
			return null;
		}
		
		if (index >= _specialEnemyParamArray.Length)
		{
			return null;
		}
		return _specialEnemyParamArray[index];
	}

	public EnemyBulletParam GetEnemyBulletParam()
	{
		return this._enemyBulletData;
	}

	/// <summary>
	/// Nulls every group, so each getter returns null until the next successful Load.
	/// </summary>
	public void Clear()
	{
		_playerParamData				= null;
		_playerGunData					= null;
		_playerWideBombData				= null;
		_playerStraightBombData			= null;
		_normalEnemyParamArray			= null;
		_specialEnemyParamArray			= null;
		_enemyBulletData				= null;
	}

	/// <summary>
	/// Each call builds new parameter objects instead of updating the old ones. References that a
	/// caller fetched earlier keep the previous values, so callers need to fetch again after a
	/// reload.
	/// </summary>
	public void Load()
	{
		// With no SD data loaded, the object is emptied rather than left holding values from an
		// earlier Load.
		if (Net.DBManager.Instance.IsSDLoaded == false)
		{
			Clear();
			return;
		}

		// GetSD's result is cast to the table type that matches its SDDef key. Pairing a key with
		// the wrong type makes this explicit cast throw.
		Net.SD_IngameParam						SD_ingameParam		= (Net.SD_IngameParam)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.IngameParam);
		Net.SD_IngameParam.IngameParam			ingameParam			= SD_ingameParam.GetIngameParam();

		// プレイヤー
		_playerParamData				= new PlayerParam();
		_playerParamData.HealthBase		= ingameParam.hp;
		_playerParamData.SpecialMax		= ingameParam.special;
		_playerParamData.HealDelay		= ingameParam.healDelay;

		// Power-up rows are read by fixed position, so reordering that table changes which player
		// stat each increment feeds.
		Net.SD_PowerUp				SD_powerUp			= (Net.SD_PowerUp)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.PowerUp);
		Net.SD_PowerUp.Param		powerUpParam		= SD_powerUp.GetParam(0);		// コインデータは0
		_playerParamData.ShotInc						= powerUpParam.lvupParam;
		powerUpParam									= SD_powerUp.GetParam(1);		// スタイルデータは1
		_playerParamData.SpecialInc						= powerUpParam.lvupParam;
		powerUpParam									= SD_powerUp.GetParam(2);		// ライフデータは2
		_playerParamData.HealthInc						= powerUpParam.lvupParam;
		powerUpParam									= SD_powerUp.GetParam(3);		// 回復量データは3
		_playerParamData.RegenInc						= powerUpParam.lvupParam;
		powerUpParam									= SD_powerUp.GetParam(4);		// 撃破ボーナスデータは4
		_playerParamData.BonusInc						= powerUpParam.lvupParam;

		// 弾
		Net.SD_PlayerShot						SD_playerShot		= (Net.SD_PlayerShot)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.PlayerShot);
		Net.SD_PlayerShot.PlayerShotParam[]		playerShotParam		= SD_playerShot.GetPlayerShotParam();

		// The count is fixed at nine, and the loop indexes playerShotParam directly. The shot
		// table therefore needs at least nine rows, or this throws IndexOutOfRangeException. Rows
		// past the ninth are ignored.
		_playerGunData					= new PlayerGunParam[9];

		for (int ti_count = 0; ti_count < 9; ti_count++)
		{
			// Each slot gets its own object, so changing one gun's values through its setters does
			// not affect another gun.
			PlayerGunParam			param			= new PlayerGunParam();

			param.Damage									= playerShotParam[ti_count].damage;
			param.Speed										= playerShotParam[ti_count].speed;
			param.ReloadTime								= playerShotParam[ti_count].reloadTime;
			param.OnTime									= playerShotParam[ti_count].onTime;
			param.OffTime									= playerShotParam[ti_count].offTime;

			_playerGunData[ti_count]						= param;
		}

		// The wide bomb gets only its two damage values. Its AliveTime and AliveTimeStrong stay at
		// their default of zero.
		_playerWideBombData						= new PlayerBombParam();
		_playerWideBombData.Damage						= ingameParam.wideBombDamage;
		_playerWideBombData.DamageStrong				= ingameParam.wideBombDamageStrong;

		_playerStraightBombData					= new PlayerBombParam();
		_playerStraightBombData.Damage					= ingameParam.straightBombDamage;
		// straightBombTime feeds both AliveTime and AliveTimeStrong, so the strong straight bomb
		// lasts as long as the normal one.
		_playerStraightBombData.AliveTime				= ingameParam.straightBombTime;
		_playerStraightBombData.DamageStrong			= ingameParam.straightBombDamageStrong;
		_playerStraightBombData.AliveTimeStrong			= ingameParam.straightBombTime;

		// 通常敵
		Net.SD_EnemyStatus						SD_enemyStatus		= (Net.SD_EnemyStatus)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.EnemyStatus);

		// StatusNum sizes the array and also bounds the loop, so every slot is filled. A count of
		// zero gives an empty array, and GetNormalEnemyParam then returns null for every enemy.
		_normalEnemyParamArray					= new NormalEnemyParam[SD_enemyStatus.StatusNum];

		for (int ti_count = 0; ti_count < SD_enemyStatus.StatusNum; ti_count++)
		{
			Net.SD_EnemyStatus.EnemyStatus			status		= SD_enemyStatus.GetStatus(ti_count);

			_normalEnemyParamArray[ti_count]				= new NormalEnemyParam();
			_normalEnemyParamArray[ti_count].Speed			= status.speed;
			_normalEnemyParamArray[ti_count].Health			= status.hp;
			_normalEnemyParamArray[ti_count].Score			= status.point;
			_normalEnemyParamArray[ti_count].CollideDamage	= status.damage;
			_normalEnemyParamArray[ti_count].HealthLvUp		= status.levelCorrection;
			_normalEnemyParamArray[ti_count].ProgressPoint  = status.movePointUp;
		}

		// ボス
		Net.SD_EnemyBossStatus					SD_enemyBossStatus	= (Net.SD_EnemyBossStatus)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.EnemyBossStatus);

		// Row i of the boss table becomes the stats for enemyAsset boss_Start + i through
		// GetSpecialEnemyParam.
		_specialEnemyParamArray					= new SpecialEnemyParam[SD_enemyBossStatus.StatusNum];

		for (int ti_count = 0; ti_count < SD_enemyBossStatus.StatusNum; ti_count++)
		{
			Net.SD_EnemyBossStatus.EnemyStatus		status		= SD_enemyBossStatus.GetStatus(ti_count);

			_specialEnemyParamArray[ti_count]					= new SpecialEnemyParam();
			_specialEnemyParamArray[ti_count].Speed				= status.speed;
			_specialEnemyParamArray[ti_count].Health			= status.hp;
			_specialEnemyParamArray[ti_count].Score				= status.point;
			_specialEnemyParamArray[ti_count].HealthLvUp		= status.levelCorrection;
			_specialEnemyParamArray[ti_count].CollideDamage		= status.damage;
		}

		// bullet
		_enemyBulletData		= new EnemyBulletParam();
		_enemyBulletData.Damage = ingameParam.enemyBulletDamage;
		_enemyBulletData.SpeedEasy = ingameParam.enemyBulletSpeedEasy;
		_enemyBulletData.SpeedNormal = ingameParam.enemyBulletSpeedNormal;
		_enemyBulletData.SpeedHard = ingameParam.enemyBulletSpeedHard;
		_enemyBulletData.ReloadEasy = ingameParam.enemyBulletReloadEasy;
		_enemyBulletData.ReloadNormal = ingameParam.enemyBulletReloadNormal;
		_enemyBulletData.ReloadHard = ingameParam.enemyBulletReloadHard;
	}
}
