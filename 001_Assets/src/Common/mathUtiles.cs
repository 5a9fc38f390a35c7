using UnityEngine;
using System.Collections.Generic;

public static class mathUtiles
{
    public static List<T> ToList<T>(T item)
    {
        List<T> list = new List<T>();
        list.Add(item);
        return list;
    }

    // whole part, as a cast
    public static int ToInt(float value)
    {
        return (int)value;
    }

    // moves current toward target by at most speed per second
    public static float MoveTowards(float current, float target, float speed)
    {
        return Mathf.MoveTowards(current, target, speed * Time.deltaTime);
    }
}
