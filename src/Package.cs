/*
 * Keeps a list of items with id acting as the key. Adding an id already present raises that
 * entry's count instead of storing a second entry. Removal either drops an entry or lowers its
 * count. Lookups return the first match, or null when none matches.
 */
using System.Collections.Generic;

public class Package
{
    private SmartInt m_type;
    private List<Item> m_list = new List<Item>();

    public int type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    public List<Item> list
    {
        get { return m_list; }
        set { m_list = value; }
    }

    /// <summary>
    /// The stored entry is returned. When the id exists, the passed item is discarded and the count
    /// rises by one whatever its num, so adding num 5 onto num 2 gives 3.
    /// </summary>
    public Item Add(Item item)
    {
        var existing = Find(item.id);
        if (existing != null)
        {
            existing.num++;
        }
        else
        {
            m_list.Add(item);
            return item;
        }
        return existing;
    }

    public bool DelItem(int id)
    {
        var item = Find(id);
        if (item == null)
            return false;
        return m_list.Remove(item);
    }

    public bool DelItem(Item item)
    {
        return m_list.Remove(item);
    }

    public bool DelItem(int id, int number)
    {
        var item = Find(id);
        if (item == null)
            return false;
        item.num -= number;
        // The entry is removed once its count reaches zero or below; num 3 minus 5 gives -2 and
        // removes it.
        return (item.num <= 0) ? m_list.Remove(item) : true;
    }

    public Item Find(int id)
    {
        return m_list.Find((item) => { return item.id == id; });
    }

    public Item FindByIndex(int index)
    {
        return m_list[index];
    }

    public int GetIndexByItem(Item item)
    {
        return m_list.IndexOf(item);
    }

    public Item FindByType(int type)
    {
        return m_list.Find((item) => { return item.type == type; });
    }
	public Item FindByType(int id, int type)
	{
		return m_list.Find((item) => { return item.type == type && item.id == id; });
	}

	public Item FindByType(int type, bool ifequip)
	{
		return m_list.Find((item) => { return item.type == type ; });
	}

    public List<Item> FindAllByType(int type)
    {
        return m_list.FindAll((item) => { return item.type == type; });
    }

    public void Deserialize()
    {
    }
}
