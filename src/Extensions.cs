/*
 * Helpers that build slash-separated hierarchy paths and fetch a component, adding it when it is
 * absent.
 */
using UnityEngine;

public static class Extensions
{
	public static string HierarchyName(this Transform transform)
	{
		// Recurses up to the root; for example, a root named Root with a child named Arm gives
		// "Root/Arm".
		if (transform.parent)
		{
			return transform.parent.HierarchyName() + "/" + transform.name;
		}
		else
		{
			return transform.name;
		}
	}

	public static string HierarchyName(this GameObject gameObject)
	{
		return gameObject.transform.HierarchyName();
	}

	public static string HierarchyName(this MonoBehaviour monoBehaviour)
	{
		// Appends the component's type name, for example "Root/Arm/VialPickup".
		return monoBehaviour.transform.HierarchyName() + "/" + monoBehaviour.GetType();
	}

	public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		// Unity's == also catches the editor's placeholder for a missing component.
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}
}
