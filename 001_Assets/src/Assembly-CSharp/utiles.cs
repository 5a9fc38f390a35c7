/*
 * Static helpers for Unity objects and plain data. Every name lookup funnels into the private
 * findChild, which walks a transform's subtree depth first; other helpers gather components from
 * descendants or ancestors. Float members of any component are listed, read and written by
 * reflection over public instance fields and properties, fields tried first. The rest packs
 * colours into ints, writes string arrays as JSON and tests arrays and lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

public static class utiles
{
   #region Children by name

   // depth first over the descendants of root, inactive ones included
   static Transform findChild(Transform root, string name, Type component)
   {
      foreach (Transform child in root)
      {
         // With a component type given, a child whose name matches but lacks that component is
         // passed over, and its own subtree is still searched.
         if (child.name == name && (component == null || child.GetComponent(component) != null))
            return child;
         // Each child is tested before its descendants, so the first match in this order wins: a
         // deep match in an earlier branch beats a shallow one in a later branch.
         Transform found = findChild(child, name, component);
         if (found != null)
            return found;
      }
      return null;
   }

   public static GameObject findChildByName(this GameObject root, string name)
   {
      Transform child = findChild(root.transform, name, null);
      return child == null ? null : child.gameObject;
   }

   public static GameObject findChildByName(this Component root, string name)
   {
      return findChildByName(root.gameObject, name);
   }

   public static T findChildByName<T>(this GameObject root, string name)
   {
      Transform child = findChild(root.transform, name, typeof(T));
      return child == null ? default(T) : child.GetComponent<T>();
   }

   public static T findChildByName<T>(this Component root, string name)
   {
      return findChildByName<T>(root.gameObject, name);
   }

   public static GameObject findGoChildByName(GameObject root, string name)
   {
      return findChildByName(root, name);
   }

   public static void enableChildrenByName(Component root, bool enable, string name)
   {
      enableChildrenByName(root, enable, new string[] { name });
   }

   public static void enableChildrenByName(Component root, bool enable, string[] names)
   {
      foreach (Transform child in root.transform)
      {
         // Names compare exactly and case-sensitively, and root itself is never switched.
         if (Array.IndexOf(names, child.name) >= 0)
            child.gameObject.SetActive(enable);
         // The walk goes on below matched children too, so nested objects of the same name are
         // switched as well.
         enableChildrenByName(child, enable, names);
      }
   }

   public static void ClearChildren(Transform root)
   {
      // Destroy takes effect at the end of the frame, so the loop can keep enumerating, and the
      // children still count until then.
      foreach (Transform child in root)
         UnityEngine.Object.Destroy(child.gameObject);
   }

   // puts child under root, at root's place
   public static void AddAsRoot(GameObject child, GameObject root)
   {
      // Assigning parent keeps the world pose, so local position and rotation are reset afterwards
      // to sit at root's origin; scale is left as the reparent made it.
      child.transform.parent = root.transform;
      child.transform.localPosition = Vector3.zero;
      child.transform.localRotation = Quaternion.identity;
   }

   #endregion

   #region Components

   public static T[] getAllComponents<T>(GameObject root)
   {
      return root.GetComponentsInChildren<T>(true);
   }

   public static T[] getAllComponents<T>(Component root)
   {
      return getAllComponents<T>(root.gameObject);
   }

   public static T[] GetComponentsBy<T>(Transform root)
   {
      return getAllComponents<T>(root.gameObject);
   }

   // the first component T on the ancestors of go
   public static T GetParent<T>(GameObject go)
   {
      // The walk starts at the parent, so components on go itself are never returned.
      for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
      {
         T component = parent.GetComponent<T>();
         if (component != null)
            return component;
      }
      return default(T);
   }

   // the transform at a full path, as "root/child/grandchild"
   public static Transform Find(string fullPath)
   {
      GameObject go = GameObject.Find(fullPath);
      return go == null ? null : go.transform;
   }

   #endregion

   #region Float members of a component, by reflection

   const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;

   public static string[] GetAllFloats(Component component)
   {
      List<string> names = new List<string>();
      foreach (FieldInfo field in component.GetType().GetFields(Members))
      {
         if (field.FieldType == typeof(float))
            names.Add(field.Name);
      }
      foreach (PropertyInfo property in component.GetType().GetProperties(Members))
      {
         // Only plain, non-indexed get/set float properties qualify, so every listed name can be
         // read and written by the two methods below.
         if (property.PropertyType == typeof(float) && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
            names.Add(property.Name);
      }
      return names.ToArray();
   }

   public static float GetComponentFValue(Component component, string name)
   {
      // A field wins over a property of the same name; a member that is found but is not a float
      // makes the cast throw.
      FieldInfo field = component.GetType().GetField(name, Members);
      if (field != null)
         return (float)field.GetValue(component);
      PropertyInfo property = component.GetType().GetProperty(name, Members);
      if (property != null)
         return (float)property.GetValue(component, null);
      // A missing member is logged and reads as 0.
      Debug.LogError(component.GetType().Name + " has no float " + name);
      return 0.0f;
   }

   public static void SetComponentFValue(Component component, string name, float value)
   {
      FieldInfo field = component.GetType().GetField(name, Members);
      if (field != null)
      {
         field.SetValue(component, value);
         return;
      }
      PropertyInfo property = component.GetType().GetProperty(name, Members);
      if (property != null)
      {
         property.SetValue(component, value, null);
         return;
      }
      Debug.LogError(component.GetType().Name + " has no float " + name);
   }

   #endregion

   #region Arrays and lists

   public static T[] Populate<T>(this T[] array, Func<T> value)
   {
      // value runs once per element, so a factory gives each slot its own object; the same array
      // comes back for chaining.
      for (int i = 0; i < array.Length; i++)
         array[i] = value();
      return array;
   }

   public static bool ValidIndex<T>(IList<T> list, int index)
   {
      return list != null && index >= 0 && index < list.Count;
   }

   public static int Index<T>(T[] array, T item)
   {
      return Array.IndexOf(array, item);
   }

   public static bool Find<T>(T[] array, T item)
   {
      return Array.IndexOf(array, item) >= 0;
   }

   // the object of that name
   public static T Find<T>(T[] array, string name) where T : UnityEngine.Object
   {
      foreach (T item in array)
      {
         if (item != null && item.name == name)
            return item;
      }
      return null;
   }

   public static string toJson(this string[] array)
   {
      StringBuilder json = new StringBuilder("[");
      for (int i = 0; i < array.Length; i++)
      {
         if (i > 0)
            json.Append(",");
         // Backslashes are doubled before quotes are escaped, since the other order would double
         // the backslash just added: a"b must come out as "a\"b".
         json.Append("\"").Append(array[i].Replace("\\", "\\\\").Replace("\"", "\\\"")).Append("\"");
      }
      return json.Append("]").ToString();
   }

   #endregion

   #region Colours

   // RGBA, 8 bits each, red in the high byte
   public static int ToInt(Color color)
   {
      // Conversion to Color32 clamps each channel and scales it to 0..255; opaque red gives
      // 0xFF0000FF, which as an int is -16776961.
      Color32 c = color;
      return (c.r << 24) | (c.g << 16) | (c.b << 8) | c.a;
   }

   public static Color ToColor(int value)
   {
      // Each shift brings one channel into the low byte and the byte cast drops the rest, so
      // negative values decode the same; ToColor(ToInt(c)) returns c at 8-bit precision.
      return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
   }

   #endregion
}
