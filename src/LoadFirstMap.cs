/*
 * Sets fog 1 and waits _load_time, counted down by Mainn.delta. It then loads battle 1 with its
 * level effect, removes itself and all units, and opens the party window.
 */
using AssemblyCSharp;
using UnityEngine;

public class LoadFirstMap : MonoBehaviour
{
    public static int _load_time = 5000;
    public int elapsed;

    void Start()
    {
        Mainn.shared.setFog(1);
        this.elapsed = _load_time;
    }

    void Update()
    {
        this.elapsed = this.elapsed - Mainn.delta;
        if (this.elapsed <= 0)
        {
            BattleProps props = Config.shared.getBattle(1);
            Battle.shared.loadLevel(props);
            Battle.shared.setLevelEffect(1);
            Mainn.shared.removeGameObject(this.gameObject);
            Battle.removeAllUnits();

            PartyWindow.shared.open();
        }
    }
}
