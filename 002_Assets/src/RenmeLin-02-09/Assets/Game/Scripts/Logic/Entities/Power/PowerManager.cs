/*
 * Holds every PowerBase found among this object's children at Awake and passes on_setup, load and
 * save to each in turn. get_power returns the first power of a type, or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PowerManager : MonoBehaviourSingleton<PowerManager>
{
    /////

    public List<PowerBase> Powers
    {
        get; private set;
    }

    /////

    public PowerBase get_power(PowerType type)
    {
        return Powers.FirstOrDefault(x => x.PowerType == type);
    }


    //// MonoBehaviourSingleton
    
    private void Awake()
    {
        Instance = this;
        Powers = new List<PowerBase>(GetComponentsInChildren<PowerBase>());
    }

    public void on_setup()
    {
        Powers.ForEach(x => x.on_setup());
    }


    //// Save

    public void load()
    {
        Powers.ForEach(x => x.load());
    }

    public void save()
    {
        Powers.ForEach(x => x.save());
    }
}
