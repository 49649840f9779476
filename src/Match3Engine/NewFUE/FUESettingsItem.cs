/*
 * FUEItem subclass in the FUE node group, with no members of its own.
 */
using Assets.Scripts.Cutscene;

namespace Match3Engine.NewFUE
{
    [NodeGroup("FUE")]
    public class FUESettingsItem : FUEItem
    {
    }
}
