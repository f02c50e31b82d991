/*
 * Provides one mutable, process-wide list shared by every part of this partial class.
 */
using System.Collections;

using UnityEngine;


public partial class QuestLevelLayout

{
    /// <summary>
    /// Non-generic ArrayList stores entries as objects, so readers must cast each element.
    /// </summary>
    public static ArrayList LEVEL_DATA = new ArrayList();
}
