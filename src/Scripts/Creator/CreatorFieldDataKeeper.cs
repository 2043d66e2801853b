using UnityEngine;

namespace Match3Engine.Creator
{
    // Keeps what a level's lines don't hold (its tasks and options) from the level the editor loaded (OnLoadField)
    // to the field data it saves (OnPreSaveField); the editor itself writes the lines, gnomes and beehives.
    public class CreatorFieldDataKeeper : MonoBehaviour
    {
        private Match3Level.FieldData _loaded;

        private void OnEnable()
        {
            CreatorFieldAssistant.OnLoadField += Keep;
            CreatorFieldAssistant.OnPreSaveField += Restore;
        }

        private void OnDisable()
        {
            CreatorFieldAssistant.OnLoadField -= Keep;
            CreatorFieldAssistant.OnPreSaveField -= Restore;
        }

        private void Keep(Match3Level.FieldData fieldData)
        {
            _loaded = fieldData;
        }

        private void Restore(Match3Level.FieldData fieldData)
        {
            // GetFields returns only public fields, so each public field of the saved data except
            // the three named below is overwritten with the loaded level's value.
            foreach (var field in typeof(Match3Level.FieldData).GetFields())
            {
                // Names are matched as strings, so renaming one of these fields in FieldData makes
                // the loaded value overwrite the editor's.
                if (field.Name != "lines" && field.Name != "beehives" && field.Name != "LevelId")
                {
                    field.SetValue(fieldData, field.GetValue(_loaded));
                }
            }
        }
    }
}
