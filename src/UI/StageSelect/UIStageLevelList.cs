/*
 * Serializable reorderable list of UIStageLevel entries for Inspector editing.
 */
using Malee;

namespace UI.StageSelect
{
    [System.Serializable]
    public class UIStageLevelList : ReorderableArray<UIStageLevel>
    {
    }
}
