using System.Collections.Generic;

// An amount of each resource: values holds hydrogen, oxygen, metal, cards, colonists, so a type's slot is (int)type - 1.
public class Cost
{
    static readonly string[] iconCodes = { "{H}", "{O}", "{M}", "{C}", "{P}" };

    public int[] values = new int[5];

    public Cost(int hydrogen, int oxygen = 0, int metal = 0, int cards = 0, int colonists = 0)
    {
        values[0] = hydrogen;
        values[1] = oxygen;
        values[2] = metal;
        values[3] = cards;
        values[4] = colonists;
    }

    public int Get(ResourceType type)
    {
        return values[(int)type - 1];
    }

    public void Set(ResourceType type, int amount)
    {
        values[(int)type - 1] = amount;
    }

    public bool HasCost()
    {
        foreach (int value in values)
        {
            if (value > 0)
            {
                return true;
            }
        }
        return false;
    }

    // A price in icon codes: "3{M}", "{O}{M}".
    public string CostString()
    {
        return string.Join(string.Empty, Parts());
    }

    // A gain in icon codes: "3{H} {O}".
    public string ResourceString()
    {
        return string.Join(" ", Parts());
    }

    List<string> Parts()
    {
        List<string> parts = new List<string>();
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == 1)
            {
                parts.Add(iconCodes[i]);
            }
            else if (values[i] > 1)
            {
                parts.Add(values[i] + iconCodes[i]);
            }
        }
        return parts;
    }
}
