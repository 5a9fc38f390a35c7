using UnityEngine;
using System.Diagnostics;

using Stopwatch=System.Diagnostics.Stopwatch;

#region AppBoy Analytics

/// <summary>
/// AppBoy manager.
/// </summary>
public class AppBoyManager : MonoBehaviour
{
}
#endregion
