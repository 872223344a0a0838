/*
 * A singleton registry of every LootPrize on this object or its children, plus a list of the
 * current machine's prizes. Awake registers the prizes, on_setup subscribes to machine changes and
 * sets each prize up, and each machine change refills the current list sorted by prize line type.
 * Queries for the current machine are answered from that list, and the others filter the full
 * list. load and save pass through to each prize's count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PrizeManager : MonoBehaviourSingleton<PrizeManager>
{
    private List<LootPrize> m_prizes;
    private List<LootPrize> m_current_prizes;

    public void on_setup()
    {
        // This must run after Awake has filled m_prizes, since it iterates that list.
        MachineManager.on_machine_changed_event += on_machine_changed_listener;

        m_prizes.ForEach(x => x.on_setup());
    }

    public void add_prizes(LootPrize[] prizes)
    {
        // Null or empty input is ignored, so m_prizes stays null until some prize is added.
        if (prizes == null || prizes.Length == 0)
        {
            return;
        }

        if (m_prizes == null)
        {
            m_prizes = new List<LootPrize>(prizes);
        }
        else
        {
            m_prizes.AddRange(prizes);
        }
    }

    public LootPrize get_prize(string prize_id)
    {
        // Returns the first prize with that ID, or null when none matches.
        LootPrize prize = m_prizes.FirstOrDefault(x => x.UniqueID == prize_id);

        return prize;
    }

    public List<LootPrize> get_prizes(MachineType machine_type, PrizeLineType prize_line_type, SortType sort_type = SortType.DisplayName)
    {
        // When the machine matches the one whose prizes fill m_current_prizes, the prefiltered
        // list is used.
        if (is_current(machine_type))
        {
            return get_current_prizes(prize_line_type, sort_type);
        }

        List<LootPrize> prizes = new List<LootPrize>();
        for (int i = 0, imax = m_prizes.Count; i < imax; ++i)
        {
            if (m_prizes[i].MachineType == machine_type && m_prizes[i].PrizeLineType == prize_line_type)
            {
                prizes.Add(m_prizes[i]);
            }
        }

        SortingHelper.sort(prizes, sort_type);
        return prizes;
    }

    public List<LootPrize> get_prizes_tagged(LootTag tag)
    {
        return m_prizes.FindAll(x => x.has_tag(tag));
    }

    public LootPrize get_current_prize(string unique_id)
    {
        for (int i = 0, imax = m_current_prizes.Count; i < imax; ++i)
        {
            if(m_current_prizes[i].UniqueID == unique_id)
            {
                return m_current_prizes[i];
            }
        }

        return null;
    }

    public List<LootPrize> get_current_prizes()
    {
        // Returns the internal list, not a copy, and it is cleared and refilled on each machine
        // change.
        return m_current_prizes;
    }

    public List<LootPrize> get_current_prizes(LootPrizeRarity rarity)
    {
        // Unlike the line-type overload, the result is not sorted again and keeps the line-type
        // order of m_current_prizes.
        List<LootPrize> prizes = new List<LootPrize>();
        for (int i = 0, imax = m_current_prizes.Count; i < imax; ++i)
        {
            if (m_current_prizes[i].Rarity == rarity)
            {
                prizes.Add(m_current_prizes[i]);
            }
        }

        return prizes;
    }

    public List<LootPrize> get_current_prizes(PrizeLineType prize_line_type, SortType sort_type = SortType.DisplayName)
    {
        List<LootPrize> prizes = new List<LootPrize>();
        for (int i = 0, imax = m_current_prizes.Count; i < imax; ++i)
        {
            if (m_current_prizes[i].PrizeLineType == prize_line_type)
            {
                prizes.Add(m_current_prizes[i]);
            }
        }

        SortingHelper.sort(prizes, sort_type);
        return prizes;
    }

    public LootPrize get_random_prize(MachineType machine_type, LootPrizeRarity target_rarity, CompareType search_type)
    {
        List<LootPrize> prizes = new List<LootPrize>();
        for (int i = 0, imax = m_prizes.Count; i < imax; ++i)
        {
            LootPrize prize = m_prizes[i];
            if (prize.MachineType != machine_type)
            {
                continue;
            }

            // Rarities are compared as integers through GameHelper.compare with search_type.
            if (!GameHelper.compare((int)prize.Rarity, (int)target_rarity, search_type))
            {
                continue;
            }

            prizes.Add(prize);
        }

        if (prizes.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so the pick is an index from
            // 0 to Count - 1. The method returns null when nothing matches.
            return prizes[UnityEngine.Random.Range(0, prizes.Count)];
        }

        return null;
    }

    public LootPrize get_random_current_prize()
    {
        return m_current_prizes.get_random_object();
    }

    public void populate_current_prizes(MachineType machine_type)
    {
        if (m_current_prizes == null)
        {
            m_current_prizes = new List<LootPrize>();
        }

        // The same list instance is reused, so anyone holding it from get_current_prizes sees the
        // new machine's prizes.
        m_current_prizes.Clear();

        for (int i = 0, imax = m_prizes.Count; i < imax; ++i)
        {
            if (m_prizes[i].MachineType == machine_type)
            {
                m_current_prizes.Add(m_prizes[i]);
            }
        }

        // List.Sort is unstable, so the order within one line type isn't guaranteed.
        m_current_prizes.Sort((x, y) => x.PrizeLineType.CompareTo(y.PrizeLineType));
    }

    public void load()
    {
        for (int i = 0, imax = m_prizes.Count; i < imax; ++i)
        {
            m_prizes[i].load_count();
        }
    }

    public void save()
    {
        for (int i = 0, imax = m_prizes.Count; i < imax; ++i)
        {
            m_prizes[i].save_count();
        }
    }

    private void on_machine_changed_listener(MachineType previous, MachineType current)
    {
        populate_current_prizes(current);
    }

    private bool is_current(MachineType machine_type)
    {
        // The list holds one machine's prizes, so its first entry identifies the machine, and an
        // empty list never counts as current.
        return m_current_prizes != null && m_current_prizes.Count > 0 && m_current_prizes[0].MachineType == machine_type;
    }

    private void Awake()
    {
        // GetComponentsInChildren by default skips inactive children, so only active prizes on
        // this object and its children are registered.
        Instance = this;
        add_prizes(GetComponentsInChildren<LootPrize>());
    }
}
