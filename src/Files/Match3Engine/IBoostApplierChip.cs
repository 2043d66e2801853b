/*
 * Contract for a booster-linked chip: select, cancel, and apply to a slot.
 */
namespace Match3Engine
{
    public interface IBoostApplierChip
    {
        BoosterType GetConnectedBooster();

        void HandleSelection();

        void HandleCancelSelection();

        bool ApplyBoostOnSlot(Slot slot, bool needWasteMove = true);
    }
}
