/*
 * Declares a serialized renderer list and no behavior.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModuleExplorer : MonoBehaviour
{
    public List<Renderer> renderersWithoutLS;
}
