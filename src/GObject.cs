/*
 * Base component holding what every unit shares: components, movement, hp and attack values,
 * pending damage and heal, and a bitmask of hit effects. Its lifecycle methods are empty, and
 * GEnemy supplies the behaviour.
 */
using UnityEngine;
using EasyMotion2D;

public class GObject : MonoBehaviour
{
	public SpriteRenderer m_spriterender;
	public SpriteAnimation m_anim;

	public CollisionComponent m_collisioncomponent;
	public GameObject m_runs;

	public Vector3 m_velocity = new Vector3();
	public float m_speed = 20f;

	public int m_hitpoint = 0;
	public int m_healpoint = 0;
	public int m_kind = 0;
	
	public float m_damagetimer = 0f;
	public float m_damagestandtimer = 0f;
	public int m_idnr = 0;
	public int m_life = 1;

	//damage and defence
	public int m_mhp = 0;
	public int m_chp = 0;
	public int m_atk = 0;
	public int m_blowed = 0;
	public int m_blowatk = 0;

	/// <summary>
	/// Bits kept in m_flag; each is a distinct power of two so they combine.
	/// </summary>
	public static uint EF_BLOW = 0x00000001;
	public static uint EF_KNOCKDOWN = 0x00000002;
	public static uint EF_BLOWPER = 0x00000004;

	public AudioClip[] m_snd;
	public uint m_flag = 0;
	public Vector3 m_dmgpoint = new Vector3(0, 0, 0);
	public float m_hpgage_timer = 0f;
	
	void Awake()
	{
	}

	void Start()
	{

	}

	void Update()
	{
	}

	void set_damage(int p)
	{
		
	}

	/// <summary>
	/// Overwrites any heal not yet applied.
	/// </summary>
	public void add_hp(int hp)
	{
		m_healpoint = hp;
	}

	public void addFlag(uint flag)
	{
		if ((m_flag & flag) == 0)
		{
			m_flag |= flag;
		}
	}

	/// <summary>
	/// XOR runs only when the bit is set, so it clears and never sets.
	/// </summary>
	public void popFlag(uint flag)
	{
		if ((m_flag & flag) != 0)
		{
			m_flag ^= flag;
		}
	}
}
