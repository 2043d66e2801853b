/*
 * Start gives each found character a distinct point and starts it moving. Update then polls the
 * movers and finishes once none of them is moving. Finish stops all the movers.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Cutscene
{
    // Sends each character to a different named point, picked at random; done when all of them stand still.
    internal class ActionGoToRandomNamedPointAllCharacters : ActionBase
    {
        public List<string> CharactersNames = new List<string>();
        public List<string> points = new List<string>();
        public List<int> directions = new List<int>();
        public int DirectionToLookAfter;
        public float Time;
        public float Speed;

        private readonly List<MovementController> _movers = new List<MovementController>();

        public override void Start()
        {
            base.Start();
            // Holds the indexes of points not yet taken. Each index is removed once used, so no
            // two characters share a point.
            var free = Enumerable.Range(0, points.Count).ToList();
            foreach (var characterName in CharactersNames)
            {
                var character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
                // Unknown characters are skipped and not waited for. So are any characters left
                // once the points run out.
                if (character == null || free.Count == 0)
                {
                    continue;
                }
                var i = free[UnityEngine.Random.Range(0, free.Count)];
                free.Remove(i);
                // The direction at the point's own index is used when given; otherwise
                // DirectionToLookAfter is used.
                character.MovementController.MoveToTarget(points[i], Speed, i < directions.Count ? directions[i] : DirectionToLookAfter);
                _movers.Add(character.MovementController);
            }
        }

        public override void Finish()
        {
            _movers.ForEach(m => m.Stop());
            base.Finish();
        }

        public override void Update()
        {
            // With no movers, this check is true at once, so the action finishes on its first
            // Update.
            if (_movers.All(m => !m.IsMoving))
            {
                Finish();
            }
        }
    }
}
