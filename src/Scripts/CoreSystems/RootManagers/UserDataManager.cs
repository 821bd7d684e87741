/*
 * Defines two RootManagerEvent handlers whose methods branch on the inherited m_type (Pre or Post)
 * and return an int status. defaultNodeEventClass only acts in Temp2, which returns 1 on Pre, and
 * in Temp3, which sends control to the "town" node on Post. defaultRootClass.onAvgStarter copies
 * the current node's scene options into the shared gameDatas.Instance.avgDataUser.
 */
using UnityEngine;
using RootManagers;

public class defaultNodeEventClass : RootManagerEvent
{
	public defaultNodeEventClass()
	{
	}

	public int Temp()
	{
		switch (this.m_type)
		{
			case coreEventClassBase.EventType.Pre:
				break;
			case coreEventClassBase.EventType.Post:
				break;
			default:
				break;
		}
		return 0;
	}

	public int Temp2()
	{
		switch (this.m_type)
		{
			case coreEventClassBase.EventType.Pre:
				{
					return 1;
				}
			case coreEventClassBase.EventType.Post:
				break;
		}
		return 0;
	}

	public int Temp3()
	{
		switch (this.m_type)
		{
			case coreEventClassBase.EventType.Pre:
				{
					break;
				}
			case coreEventClassBase.EventType.Post:
				{
					// Only the Post phase changes the destination; Pre and any other type return 0
					// with no effect.
					this.SetGoNode("town");
				}
				break;
		}
		return 0;
	}

	public int Node4()
	{
		switch (this.m_type)
		{
			case coreEventClassBase.EventType.Pre:
				{
					break;
				}
			case coreEventClassBase.EventType.Post:
				break;
		}
		return 0;
	}
}

public class defaultRootClass : RootManagerEvent
{
	public defaultRootClass()
	{
	}

	public int onAvgStarter()
	{
		AvgSystem.avgDataControlUser avgDataUser = gameDatas.Instance.avgDataUser;
		if (this.m_node.sceneOptions.Count == 0)
		{
			// With no scene options, avgDataUser is not touched at all, not even its onLoaded
			// flag, and 1 is returned.
			return 1;
		}
		avgDataUser.onLoaded = gameDatas.Instance.onLoaded;
		// After a load, filename, jumplabel and indexNum keep their restored values; only a fresh
		// start sets them from the node.
		if (!gameDatas.Instance.onLoaded)
		{
			avgDataUser.filename = this.m_node.sceneOptions[0];
			if (this.m_node.sceneOptions.Count > 1)
			{
				// The second option is optional. Without it, jumplabel keeps whatever value it
				// already had.
				avgDataUser.jumplabel = this.m_node.sceneOptions[1];
			}
			avgDataUser.indexNum = 0;
		}
		return 0;
	}
}
