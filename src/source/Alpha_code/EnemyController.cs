/*
 * Keeps a registry of live BaseEnemy objects and answers queries about them. Enemies add
 * themselves through Register, which ignores duplicates, and a sweep in Update about once a second
 * deregisters any whose GameObject is destroyed or inactive. EnemyList and MothershipEnemyList
 * turn the registry into int arrays, in list order, so an index in those arrays can be passed back
 * to Lookup. The static control field points at the first instance that ran Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    private List<BaseEnemy> enemies;

    public static EnemyController control;

    float timer = 0;

    float checkTimer = 1f;

    List<BaseEnemy> toRemove;

    // Use this for initialization
    private void Awake()
    {
        // Only the first instance to wake becomes control; later instances still build their own
        // lists but are not reachable through it.
        if (control == null)
            control = this;

        enemies = new List<BaseEnemy>();
        toRemove = new List<BaseEnemy>();
    }

    public int[,] EnemyList()
    {
        int[,] array = new int[enemies.Count, 3];

        // With no enemies the caller gets null, not an empty array.
        if (enemies.Count == 0)
        {
            return null;
        }

        BaseEnemy temp;

        Vector3 shipPos = SetStaticShipObject.ship.transform.position;

        for (int i = 0; i < enemies.Count; i++)
        {
            temp = (BaseEnemy)enemies[i];

            // Column 0 is the floored squared distance to the ship; an enemy 3 units off in x and
            // 4 in z gives 25.
            array[i, 0] = (int)Mathf.Floor((temp.transformCache.position - shipPos).sqrMagnitude);
            array[i, 1] = (int)temp.turretTargetting;
            array[i, 2] = (int)temp.turretDamage;
        }
        return array;
    }

    public List<BaseEnemy> EnemyRawList()
    {
        return enemies;
    }

    public int[] MothershipEnemyList()
    {
        int[] array = new int[enemies.Count];

        if (enemies.Count == 0)
        {
            return null;
        }

        BaseEnemy temp;

        Vector3 shipPos = SetStaticShipObject.ship.transform.position;

        for (int i = 0; i < enemies.Count; i++)
        {
            temp = (BaseEnemy)enemies[i];

            // This measures squared distance from the world origin, not from the ship, e.g. an
            // enemy at (6, 0, 8) gives 100.
            array[i] = (int)Mathf.Floor((temp.transformCache.position).sqrMagnitude);
        }
        return array;
    }

    public BaseEnemy Lookup(int index)
    {
        // Any index past the last entry gives null; with 3 enemies, index 3 returns null.
        if (index > enemies.Count - 1)
            return null;
        else
            return enemies[index];
    }

    // Update is called once per frame
    private void Update()
    {
        timer += Time.deltaTime;
        // The timer is set back to zero rather than reduced, so each sweep happens once a little
        // more than a second has passed.
        if (timer > checkTimer)
        {
            timer = 0f;
            for (int i = 0; i < enemies.Count; i++)
            {
                // Unity's null check on goCache also treats destroyed objects as missing.
                if (!enemies[i].goCache)
                    toRemove.Add(enemies[i]);
                else
                {
                    if (!enemies[i].goCache.activeInHierarchy)
                    {
                        toRemove.Add(enemies[i]);
                    }
                }
            }

            // Removals are gathered first so the enemies list is not changed while it is being
            // walked.
            for (int i = 0; i < toRemove.Count; i++)
            {
                DeRegister(toRemove[i]);
            }

            toRemove.Clear();
        }
        
    }

    public void Register(BaseEnemy enemy)
    {
        // The Contains check makes repeated Register calls from the same enemy harmless.
        if (!enemies.Contains(enemy))
        {
            enemies.Add(enemy);
        }
    }

    public void DeRegister(BaseEnemy enemy)
    {
        if (enemies.Contains(enemy))
        {
            enemies.Remove(enemy);
        }
    }

    internal void CleanUp()
    {
        enemies.Clear();
    }
}
