/*
 * Serializable reorderable list of UIStageLevelUGUI buttons for Inspector editing.
 */
using Malee;

namespace UI.StageSelect
{
    [System.Serializable]
    public class UIStageLevelUGUIList : ReorderableArray<UIStageLevelUGUI>
    {
    }
}
