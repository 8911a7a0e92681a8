/*
 * Searches all active objects tagged Enemy for one inside a flat sector in front of a point,
 * ignoring height. Both methods use the same distance and angle filters and differ only in
 * ranking: smallest distance or smallest angle from forward. Each returns null when nothing
 * passes.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public static class EnemySearcher
    {
        //中心/前方/探索距離/角度
        public static GameObject GetNearestEnemy(Vector3 center, Vector3 forward, float radius, float degree)
        {
            GameObject[] aroundEnemies = GameObject.FindGameObjectsWithTag("Enemy");

            float maxLength = 0;
            GameObject nearestEnemy = null;
            foreach (var enemy in aroundEnemies)
            {
                if (enemy.activeInHierarchy == false)
                {
                    continue;
                }
                Vector3 pos = enemy.transform.position - center;
                //高さを無視する
                pos.y = 0f;
                var mag = pos.magnitude;
                if (radius < mag)
                {
                    continue;
                }

                // The degree limit is a half-angle, so 45 accepts a 90 degree cone, and forward
                // must be unit length for the dot to be a cosine; offset (3,5,4) with forward
                // (0,0,1) flattens to (3,0,4), distance 5, cosine 0.8, about 36.9 degrees.
                var targetDeg = Mathf.Acos(Vector3.Dot(forward, pos.normalized)) * Mathf.Rad2Deg;
                if (degree < targetDeg)
                {
                    continue;
                }

                // The null check takes the first candidate whatever maxLength holds; later ones
                // win only when strictly closer, so ties keep the earlier one.
                if (nearestEnemy == null || mag < maxLength)
                {
                    maxLength = mag;
                    nearestEnemy = enemy;
                }
            }
            return nearestEnemy;
        }


        //カメラ機能用
        public static GameObject GetAdjustEnemy(Vector3 center, Vector3 forward, float radius, float degree)
        {
            GameObject[] aroundEnemies = GameObject.FindGameObjectsWithTag("Enemy");

            float maxLength = 0;
            GameObject nearestEnemy = null;
            foreach (var enemy in aroundEnemies)
            {
                if (enemy.activeInHierarchy == false)
                {
                    continue;
                }

                Vector3 pos = enemy.transform.position - center;
                //高さを無視する
                pos.y = 0f;
                var mag = pos.magnitude;
                if (radius < mag)
                {
                    continue;
                }

                var targetDeg = Mathf.Acos(Vector3.Dot(forward, pos.normalized)) * Mathf.Rad2Deg;
                if (degree < targetDeg)
                {
                    continue;
                }

                // Here maxLength holds the best angle in degrees, so the enemy nearest the line of
                // sight wins even when it is farther away.
                if (nearestEnemy == null || targetDeg < maxLength)
                {
                    maxLength = targetDeg;
                    nearestEnemy = enemy;
                }
            }
            return nearestEnemy;
        }
    }
}
