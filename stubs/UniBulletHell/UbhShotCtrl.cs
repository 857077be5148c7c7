// Stand-in for Uni Bullet Hell's UbhShotCtrl: its shot routine fires one plain pattern, a ring of m_bulletNum bullets
// (the prefab m_bulletPrefab, as the asset's shot holds them) spread evenly from the controller's forward, each sent out
// from the controller and moving on by its own script; a bullet is a copy the controller keeps, an inactive one used
// again before another is made (the asset's object pool).
using System.Collections.Generic;
using UnityEngine;

public class UbhShotCtrl : MonoBehaviour
{
    /// <summary>The bullet the pattern fires.</summary>
    public GameObject m_bulletPrefab;
    /// <summary>The bullets in the ring.</summary>
    public int m_bulletNum = 12;

    readonly List<GameObject> pool = new List<GameObject>();

    public void StartShotRoutine()
    {
        for (int i = 0; i < m_bulletNum; i++)
        {
            Quaternion rotation = transform.rotation * Quaternion.Euler(0f, 360f * i / m_bulletNum, 0f);
            GameObject bullet = pool.Find(b => b != null && !b.activeSelf);
            if (bullet == null)
            {
                pool.Add(Instantiate(m_bulletPrefab, transform.position, rotation));
                continue;
            }
            bullet.transform.SetPositionAndRotation(transform.position, rotation);
            bullet.SetActive(true);
        }
        Debug.Log("[UbhShotCtrl] " + name + ": a ring of " + m_bulletNum + " bullets");
    }
}
