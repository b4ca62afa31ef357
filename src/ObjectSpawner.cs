/*
 * On Start, finds every SuperObject placed in the loaded Tiled map and instantiates the prefab
 * that matches each object's name. Tiled positions are divided by 16 and the y is negated to give
 * world coordinates. Some kinds add a fixed upward offset or use the object's type string to set
 * their facing. The player prefab is chosen from Globals.selectedChar, Enemy07 takes its patrol
 * range from a custom property, and moving platforms pair a start marker with a finish marker
 * through their type strings. A prefab field left unset simply skips the objects of that kind.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using SuperTiled2Unity;
using UI;

public class ObjectSpawner : MonoBehaviour
{
	[Header("Player")]
	public Player playerChar01Prefab;
	public Player playerChar02Prefab;
	public Player playerChar03Prefab;

	[Header("Collectable")]
	public Collectable collectableBulletMagazine;
	public Collectable collectableBulletTypeIcePrefab;
	public Collectable collectableBulletTypeTriplePrefab;
	public Collectable collectableBulletTypeTripleVerticalPrefab;
	public Collectable collectableCompanionCatPrefab;
	public Collectable collectableCompanionChickenPrefab;
	public Collectable collectableExtraLifePrefab;
	public Collectable collectableGrenadePrefab;
	public Collectable collectableHealthBoxPrefab;

	[Header("Enemy")]
	public Enemy enemy01Prefab;
	public Enemy01 enemy01APrefab;
	public Enemy02 enemy02Prefab;
	public Enemy03 enemy03Prefab;
	public Enemy04 enemy04Prefab;
	public Enemy05 enemy05Prefab;
	public Enemy06 enemy06Prefab;
	public Enemy07 enemy07Prefab;
	public Enemy10 enemy10Prefab;
	public Enemy11 enemy11Prefab;
	public Enemy12 enemy12Prefab;
	public Enemy13 enemy13Prefab;

	[Header("Mini Boss")]
	public MiniBoss02 miniBoss02Prefab;

	[Header("Door")]
	public GameObject doorBio07Prefab;

	[Header("Platform")]
	public FloatingPlatform01 floatingPlatform01Prefab;
	public PlatformController movingPlatform01Prefab;
	public PlatformController movingPlatform02Prefab;
	public PlatformController movingPlatform02BPrefab;
	public UnstablePlatform unstablePlatformPrefab;
	public UnstablePlatform02 unstablePlatform02Prefab;

	private void Start ()
	{
		// All SuperObjects are collected once, so the moving-platform branch can search the same
		// array for its finish marker.
		SuperObject[] superObjects = GameObject.FindObjectsOfType<SuperObject>();

		foreach (SuperObject s in superObjects)
		{
			if (s.m_TiledName == "Player")
			{
				// A selectedChar other than 1, 2 or 3, or an unset prefab for the chosen
				// character, spawns no player.
				if (Globals.selectedChar == 1 && playerChar01Prefab != null)
				{
					// Tiled y grows downward, hence the negation; m_X 320 and m_Y 160 give (20,
					// -10), and the player's extra 1.5 puts it at y -8.5.
					Player _player = Instantiate(playerChar01Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f + 1.5f, 0), Quaternion.identity);
				}
				else if (Globals.selectedChar == 2 && playerChar02Prefab != null)
				{
					Player _player = Instantiate(playerChar02Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f + 1.5f, 0), Quaternion.identity);
				}
				else  if (Globals.selectedChar == 3 && playerChar03Prefab != null)
				{
					Player _player = Instantiate(playerChar03Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f + 1.5f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Collectable - Bullet Magazine")
            {
				if (collectableBulletMagazine != null)
				{
					Collectable _collectable = Instantiate(collectableBulletMagazine, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
                }
            }
			else if (s.m_TiledName == "Collectable - Bullet Type - Ice")
            {
				if (collectableBulletTypeIcePrefab != null)
				{
					Collectable _collectable = Instantiate(collectableBulletTypeIcePrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Collectable - Bullet Type - Triple")
			{
				if (collectableBulletTypeTriplePrefab != null)
				{
					Collectable _collectable = Instantiate(collectableBulletTypeTriplePrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Collectable - Bullet Type - Triple Vertical")
			{
				if (collectableBulletTypeTripleVerticalPrefab != null)
				{
					Collectable _collectable = Instantiate(collectableBulletTypeTripleVerticalPrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Collectable - Companion - Cat")
			{
				if (collectableCompanionCatPrefab != null)
				{
					Collectable _collectable = Instantiate(collectableCompanionCatPrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Collectable - Companion - Chicken")
			{
				if (collectableCompanionChickenPrefab != null)
				{
					Collectable _collectable = Instantiate(collectableCompanionChickenPrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Collectable - Extra Life")
			{
				if (collectableExtraLifePrefab != null)
				{
					Collectable _collectable = Instantiate(collectableExtraLifePrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Collectable - Grenade")
			{
				if (collectableGrenadePrefab != null)
				{
					Collectable _collectable = Instantiate(collectableGrenadePrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Collectable - Health Box")
			{
				if (collectableHealthBoxPrefab != null)
				{
					Collectable _collectable = Instantiate(collectableHealthBoxPrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Enemy01")
            {
				if (enemy01Prefab != null)
				{
					// Raised one unit above the marker; Enemy04, Enemy05 and Enemy11 use 1.5,
					// Enemy13 uses 0.5, and the other kinds use no offset.
					Enemy _enemy = Instantiate(enemy01Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0) + Vector3.up * 1f, Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Enemy01A")
            {
				if (enemy01APrefab != null)
				{
					Enemy01 _enemy = Instantiate(enemy01APrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0) + Vector3.up * 1f, Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Enemy02")
            {
				if (enemy02Prefab != null)
				{
					Enemy02 _enemy = Instantiate(enemy02Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Enemy03")
			{
				if (enemy03Prefab != null)
				{
					Enemy03 _enemy = Instantiate(enemy03Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Enemy04")
            {
				if (enemy04Prefab != null)
				{
					Enemy04 _enemy = Instantiate(enemy04Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0) + Vector3.up * 1.5f, Quaternion.identity);
					// Only a type of exactly "left" mirrors the enemy on x; any other type, empty
					// included, keeps the default facing.
					_enemy.transform.localScale = new Vector3((s.m_Type == "left") ? -1 : 1, 1, 1);
				}
			}
			else if (s.m_TiledName == "Enemy05")
			{
				if (enemy05Prefab != null)
				{
					Enemy05 _enemy = Instantiate(enemy05Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0) + Vector3.up * 1.5f, Quaternion.identity);
					_enemy.transform.localScale = new Vector3((s.m_Type == "left") ? -1 : 1, 1, 1);
				}
			}
			else if (s.m_TiledName == "Enemy06")
			{
				if (enemy06Prefab != null)
				{
					// Besides being mirrored, Enemy06 is shifted 1.5 units toward the side it
					// faces, so a "left" marker at x 20 spawns at x 18.5.
					Enemy06 _enemy = Instantiate(enemy06Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0) + ((s.m_Type == "left") ? Vector3.left : Vector3.right) * 1.5f, Quaternion.identity);
					_enemy.transform.localScale = new Vector3((s.m_Type == "left") ? -1 : 1, 1, 1);
				}
			}
			else if (s.m_TiledName == "Enemy07")
			{
				if (enemy07Prefab != null)
				{
					Enemy07 _enemy = Instantiate(enemy07Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
					
					SuperCustomProperties _superCustomProperties = s.gameObject.GetComponent<SuperCustomProperties>();

					if (_superCustomProperties != null)
					{
						// Only a property named "magnitude" of type "float" is used; every other
						// property is ignored.
						foreach (CustomProperty cp in _superCustomProperties.m_Properties)
						{
							if (cp.m_Name == "magnitude" && cp.m_Type == "float")
							{
								PingPong _pingPong = _enemy.gameObject.GetComponent<PingPong>();

								if (_pingPong != null)
								{
									// The two patrol points are symmetric about zero, so a
									// magnitude of 3 gives pos1 (-3, 0, 0) and pos2 (3, 0, 0);
									// with the invariant culture, "3.5" parses the same on every
									// locale.
									_pingPong.pos1 = new Vector3(-float.Parse(cp.m_Value, System.Globalization.CultureInfo.InvariantCulture), 0, 0);
									_pingPong.pos2 = new Vector3(float.Parse(cp.m_Value, System.Globalization.CultureInfo.InvariantCulture), 0, 0);
								}
							}
						}
					}
				}
			}
			else if (s.m_TiledName == "Enemy10")
			{
				if (enemy10Prefab != null)
				{
					Enemy10 _enemy = Instantiate(enemy10Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Enemy11")
			{
				if (enemy11Prefab != null)
				{
					Enemy11 _enemy = Instantiate(enemy11Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0) + Vector3.up * 1.5f, Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Enemy12")
			{
				if (enemy12Prefab != null)
				{
					Enemy12 _enemy = Instantiate(enemy12Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Enemy13")
			{
				if (enemy13Prefab != null)
				{
					Enemy13 _enemy = Instantiate(enemy13Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0) + Vector3.up * 0.5f, Quaternion.identity);
					_enemy.transform.localScale = new Vector3((s.m_Type == "left") ? -1 : 1, 1, 1);
				}
			}
			else if (s.m_TiledName == "Mini Boss 02")
			{
				if (miniBoss02Prefab != null)
				{
					MiniBoss02 _miniBoss = Instantiate(miniBoss02Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
					_miniBoss.transform.localScale = new Vector3((s.m_Type == "left") ? -1 : 1, 1, 1);
				}
			}
			else if (s.m_TiledName == "Door - Bio-07")
			{
				if (doorBio07Prefab != null)
				{
					GameObject _gameObject = Instantiate(doorBio07Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Floating Platform 01")
			{
				if (floatingPlatform01Prefab != null)
				{
					FloatingPlatform01 _floatingPlatform01 = Instantiate(floatingPlatform01Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_Type.StartsWith("mp"))
			{
				if (movingPlatform01Prefab != null)
				{
					string[] typeSplit = s.m_Type.Split(new char[] { '_' });

					// Only start markers spawn a platform; finish markers and strings without
					// exactly three parts create nothing.
					if (typeSplit.Length == 3 && typeSplit[2] == "start")
					{
						PlatformController _movingPlatform;

						if (typeSplit[0] == "mp01")
                        {
							_movingPlatform = Instantiate(movingPlatform01Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
						}
						else if (typeSplit[0] == "mp02")
                        {
							_movingPlatform = Instantiate(movingPlatform02Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
						}
						else
                        {
							// Any other prefix that begins with mp, such as mp02B or mp03, gets
							// the 02B prefab.
							_movingPlatform = Instantiate(movingPlatform02BPrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
						}

						foreach (SuperObject otherObject in superObjects)
						{
							string[] otherTypeSplit = otherObject.m_Type.Split(new char[] { '_' });

							// A finish marker matches when its prefix and id equal the start's;
							// the first match wins and any later duplicates are ignored.
							if (otherTypeSplit.Length == 3 && typeSplit[0] == otherTypeSplit[0] && typeSplit[1] == otherTypeSplit[1] && otherTypeSplit[2] == "finish")
							{
								// The waypoint is the finish marker's offset from the start in
								// world units; a start at (320, 160) and a finish at (480, 160)
								// give (10, 0, 0). Without a matching finish, the prefab's own
								// waypoint stays.
								_movingPlatform.localWaypoints[1] = new Vector3((otherObject.m_X - s.m_X) / 16f, (otherObject.m_Y - s.m_Y) / 16f * -1f, 0);

								break;
							}
						}
					}
				}
			}
			else if (s.m_TiledName == "Unstable Platform")
			{
				if (unstablePlatformPrefab != null)
				{
					UnstablePlatform _unstablePlatform = Instantiate(unstablePlatformPrefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
			else if (s.m_TiledName == "Unstable Platform 02")
			{
				if (unstablePlatform02Prefab != null)
				{
					UnstablePlatform02 _unstablePlatform02 = Instantiate(unstablePlatform02Prefab, new Vector3(s.m_X / 16f, s.m_Y / 16f * -1f, 0), Quaternion.identity);
				}
			}
		}
	}
}
