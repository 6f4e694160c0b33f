/*
 * Abstract base for a level's enemy spawner and kill logic. Start finds the game manager and four
 * colored sprite managers, then runs the subclass's LaunchAttack, which is expected to spawn
 * enemies through CreateEnemy. CreateEnemy hands those shared sprite managers to each new enemy.
 * KillEnemy turns one kill into a chain reaction: any live enemy of the same color inside a killed
 * enemy's radiusOfDead dies too, and so on outward. It then scores the whole chain and calls
 * OnPlayerWin once attackFinished is set and no live enemy is left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class AEnemyManager : MonoBehaviour {

    /// <summary>
    /// KillEnemy treats an empty enemy list as a win only while this is true; nothing in this class
    /// sets it.
    /// </summary>
    protected bool attackFinished = false;
    /// <summary>
    /// Makes OnPlayerLose call GameOver at most once, however many times it is started.
    /// </summary>
    protected bool lose = false;
    protected CGameManager gameManager;

    protected SpriteManager redUFOManager;
    protected SpriteManager blueUFOManager;
    protected SpriteManager greenUFOManager;
    protected SpriteManager yellowUFOManager;

    public abstract IEnumerator LaunchAttack();

    /// <summary>
    /// Waits waitTime seconds, then instantiates the enemy at the origin and hands it the shared
    /// sprite managers, speed, kill radius and path before its color is set.
    /// </summary>
    public IEnumerator CreateEnemy(CEnemy type, EColor color, float speed, float radiusOfDead, float waitTime, GameObject path) {
        yield return new WaitForSeconds(waitTime);
        CEnemy enemy = (CEnemy)Instantiate(type, Vector3.zero, Quaternion.identity);
        enemy.SetSpriteManagers(redUFOManager, blueUFOManager, greenUFOManager, yellowUFOManager);
        enemy.SetSpeed(speed);
        enemy.SetRadiusOfDead(radiusOfDead);
        enemy.SetPath(path);
        yield return 0; // waiting one frame before setting the color
        enemy.SetColor(color);
    }

    public IEnumerator KillEnemy(CEnemy deadEnemy, Quaternion rotation) {
        // For smooth kill
        List<CEnemy> enemies = new List<CEnemy>();
        // Enemies already dying are left out, so they cannot die a second time or extend a chain.
        Object[] allEnemies = FindObjectsOfType(typeof(CEnemy));
        foreach (CEnemy enemy in allEnemies) {
            if (!enemy.IsDying()) {
                enemies.Add(enemy);
            }
        }
        List<CEnemy> killedEnemiesInCurrentIteration = new List<CEnemy>();
        List<CEnemy> killedEnemies = new List<CEnemy>();
        enemies.Remove(deadEnemy);
        killedEnemies.Add(deadEnemy);
        killedEnemiesInCurrentIteration.Add(deadEnemy);
        StartCoroutine(deadEnemy.Kill(0f, rotation));
        // The first kill counts, so a lone kill scores as totalKills = 1.
        int killsInCurrentIteration = 1;
        int totalKills = 1;
        int iteration = 1;
        // Each pass tests every remaining enemy against every enemy killed so far, not only the
        // last wave, and stops after a pass that kills nobody. Example: A dies; same-colored B is
        // 1 unit from A and A's radius is 1.5, so B dies in pass 1; C, 1 unit from B, dies in pass
        // 2.
        while (killsInCurrentIteration > 0) {
            killedEnemiesInCurrentIteration.Clear();
            killsInCurrentIteration = 0;
            // We loop the list of enemies in the reverse order to avoid errors with the removing
            for (int i=enemies.Count-1; i>=0; i--) {
                CEnemy enemy = enemies[i];
                bool dead = false;
                // Stops the inner loop once this enemy is removed, so RemoveAt(i) runs only once
                // for it.
                for (int j=0; !dead && j<killedEnemies.Count; j++) {
                    CEnemy killedEnemy = killedEnemies[j];
                    float distance = Vector3.Distance(killedEnemy.transform.position, enemy.transform.position);
                    if (enemy.GetColor() == killedEnemy.GetColor() && distance <= (killedEnemy.GetRadiusOfDead())) {
                        enemies.RemoveAt(i);
                        killedEnemies.Add(enemy);
                        killedEnemiesInCurrentIteration.Add(enemy);
                        dead = true;
                    }
                }
            }
            // Smooth kill
            foreach (CEnemy enemy in killedEnemiesInCurrentIteration) {
                killsInCurrentIteration++;
                enemy.transform.rotation = deadEnemy.transform.rotation; // Alignement of UFOs
                // The delay grows by 0.05 s per pass: 0.05 s for pass 1, 0.10 s for pass 2, so the
                // chain plays out as a ripple.
                StartCoroutine(enemy.Kill(iteration * 0.05f, rotation)); // each UFO will be killed with a different time lag
            }
            totalKills += killsInCurrentIteration;
            iteration++;
        }
        if (totalKills > 0) {
            // Score
            int score = gameManager.GetScore();
            // Every kill in the chain is paid at the rate of the chain's tier: 2 kills give 20, 4
            // give 60, 8 give 160 and 12 give 300.
            if (totalKills < 3) {
                score += totalKills * 10;
            } else if (totalKills <= 5) {
                score += totalKills * 15;
            } else if (totalKills <= 10) {
                score += totalKills * 20;
            } else {
                score += totalKills * 25;
            }
            gameManager.SetScore(score);
        }
        // Check win
        if (attackFinished && enemies.Count == 0) {
            yield return StartCoroutine(OnPlayerWin());
        } else {
            yield return null;
        }
    }

    public virtual IEnumerator OnPlayerWin() {
        gameManager.NextLevel();
        yield return null;
    }

    public virtual IEnumerator OnPlayerLose() {
        if (!lose) {
            lose = true;
            gameManager.GameOver();
        }
        yield return null;
    }

    // Initialisation
    void Start() {
        gameManager = (CGameManager)FindObjectOfType(typeof(CGameManager));
        redUFOManager = GameObject.Find("SpriteManager/RedUFOManager").GetComponent<SpriteManager>();
        blueUFOManager = GameObject.Find("SpriteManager/BlueUFOManager").GetComponent<SpriteManager>();
        greenUFOManager = GameObject.Find("SpriteManager/GreenUFOManager").GetComponent<SpriteManager>();
        yellowUFOManager = GameObject.Find("SpriteManager/YellowUFOManager").GetComponent<SpriteManager>();
        StartCoroutine(LaunchAttack());
    }

}
