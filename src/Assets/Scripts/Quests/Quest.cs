/*
 * Models a single quest: settings parsed from a quest element, a State, a price per currency and
 * an optional build timer tied to a named building. MakeAvailable moves it from Locked to
 * Available, Start moves it to Building, and Complete finishes it; Start calls Complete at once
 * when Duration is zero. Start and Complete unlock the ids listed in QuestsOnStart and
 * QuestsOnFinish through QuestSystem.AllQuests, and run their action scripts through
 * ActionManager. Duration also works as a flag: zero means no time is left, so GetEndTime, Update
 * and StartTimer all check it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Cutscene;
using RanchoBlastAnalytics;

namespace Assets.Scripts.Quests
{
    public class Quest
    {
        public string Id;

        public string GroupId;

        /// <summary>
        /// MakeAvailable decrements this, and the quest opens only once it reaches zero or below.
        /// </summary>
        public int RequiredQuests;

        public string Title;

        public string IconId;

        /// <summary>
        /// Keeps the duration as parsed, because Duration is later overwritten by RestartTimer and
        /// SkipTimer.
        /// </summary>
        public int DurationTotal;

        public int Duration;

        public SoftCurrencyType PriceType;

        public int PriceStars;

        public State Status;

        public List<string> QuestsOnStart = new List<string>();

        public List<string> QuestsOnFinish = new List<string>();

        public Day ParentDay;
        
        public EventPack ParentEventPack;
        
        public AnimalAreaPack AnimalAreaPack;

        public string TimedBuilding;

        public string SpeedupCharacter;

        public bool TimerActive = false;

        public bool Autostart = false;

        public bool EventsQuest = false;

        public string ActionsOnAvailable = string.Empty;

        public string ActionsOnStart = string.Empty;

        public string ActionsOnFinish = string.Empty;

        /// <summary>
        /// Keys are SoftCurrencyType values cast to int, and values are amounts.
        /// </summary>
        public Dictionary<int,int> PriceCurrency = new Dictionary<int, int>();

        private bool calcCoins = false;

        /// <summary>
        /// Absolute end of the build timer, in the units of GetCurrentTimestamp.
        /// </summary>
        private int _endTime;

        /// <summary>
        /// NotAvailable and Waiting share value 0 with Locked, so all three compare equal.
        /// </summary>
        public enum State
        {
            Locked = 0,
            Available = 1,
            Building = 2,
            Complete = 3,
            NotAvailable = Locked,
            Waiting = Locked
        }

        public Quest()
        {
        }

        public Quest(Day parent)
        {
            ParentDay = parent;
        }

        public Quest(EventPack ePack)
        {
            ParentEventPack = ePack;
        }

        public Quest(AnimalAreaPack aPack)
        {
            AnimalAreaPack = aPack;
        }

        public static int GetCurrentTimestamp()
        {
            return DateTimeUtils.GetCurrentTime(true);
        }

        public static Quest ReadXml(XmlReader reader, Day parent)
        {
            var quest = new Quest(parent);
            ReadXml(reader, ref quest);
            return quest;
        }
        
        public static Quest ReadXml(XmlReader reader, EventPack pack)
        {
            var quest = new Quest(pack);
            ReadXml(reader, ref quest);
            return quest;
        }
        
        public static Quest ReadXml(XmlReader reader, AnimalAreaPack pack)
        {
            var quest = new Quest(pack);
            ReadXml(reader, ref quest);
            return quest;
        }

        /// <summary>
        /// Convert.ToInt32 and Convert.ToBoolean return 0 and false for a missing attribute. A
        /// quest without duration therefore completes as soon as it starts, and one without
        /// autostart is never started by RunZeroQuests.
        /// </summary>
        protected static void ReadXml(XmlReader reader, ref Quest q)
        {
            reader.MoveToContent();
            q.Id = reader.GetAttribute("id");
            // A missing groupId makes the quest a group of its own, keyed by its id.
            q.GroupId = reader.GetAttribute("groupId") ?? q.Id;
            q.IconId = reader.GetAttribute("icon");
            // Split on commas: "a,b" gives two ids, while an empty attribute gives one empty
            // string.
            q.QuestsOnStart = new List<string>(reader.GetAttribute("questsOnStart").Split(','));
            q.QuestsOnFinish = new List<string>(reader.GetAttribute("questsOnFinish").Split(','));
            q.Title = reader.GetAttribute("title");
            q.Duration = Convert.ToInt32(reader.GetAttribute("duration"));
            q.DurationTotal = q.Duration;
            q.ActionsOnAvailable = reader.GetAttribute("onavailable");
            q.ActionsOnStart = reader.GetAttribute("onstart");
            q.ActionsOnFinish = reader.GetAttribute("onfinish");
            q.Autostart = Convert.ToBoolean(reader.GetAttribute("autostart"));
            q.EventsQuest = Convert.ToBoolean(reader.GetAttribute("eventsquest"));
            q.SpeedupCharacter = reader.GetAttribute("speedupcharacter");
            q.calcCoins = Convert.ToBoolean(reader.GetAttribute("priceCoins"));

            
            
            // priceType is parsed by enum member name, and it also picks the key the priceStars
            // amount is stored under. Without it, Stars is used.
            var priceType = reader.GetAttribute("priceType");
            var balanceType = SoftCurrencyType.Stars;
            if (!string.IsNullOrEmpty(priceType))
            {
                q.PriceType = (SoftCurrencyType) Enum.Parse(typeof (SoftCurrencyType), priceType);
                balanceType = q.PriceType;
            }
            
            var price = reader.GetAttribute("priceStars");

            if (!string.IsNullOrEmpty(price))
            {
                q.PriceStars = Convert.ToInt32(price);
                // Only positive amounts are stored. For example, priceStars 5 without priceType
                // stores 5 under the Stars key.
                if (q.PriceStars > 0)
                {
                    q.PriceCurrency.Add((int) balanceType, q.PriceStars);

                    if (q.calcCoins)
                    {
                        // With priceCoins true, a second price under key 1 is the star amount
                        // times StarsToCoinsPrice from the game settings.
                        var coinsPrice = q.PriceStars * ResourceManager.GetGameSettings().StarsToCoinsPrice;
                        q.PriceCurrency.Add(1, coinsPrice);
                        
                    }
                }
                
            }

            // ReadToFollowing moves forward in the quest's subtree, and the currency elements
            // after levelcurrency are read in order.
            if (reader.ReadToFollowing("levelcurrency"))
            {
                while (reader.ReadToFollowing("currency"))
                {
                    var currencyTypeId = (SoftCurrencyType)Enum.Parse(typeof(SoftCurrencyType), reader.GetAttribute("type"));
                    var val = Convert.ToInt32(reader.GetAttribute("value"));
                    // For type value 0 with a positive star price the amounts add up: priceStars 3
                    // and a value of 4 give 7 under key 0.
                    if ((int)currencyTypeId == 0 && q.PriceStars > 0)
                    {
                        val += q.PriceStars;
                        q.PriceCurrency[(int)currencyTypeId] = val;
                    }
                    else
                    {
                        q.PriceCurrency.Add((int)currencyTypeId, val);
                    }
                }
            }

            // Every parsed quest starts Locked and waits for MakeAvailable.
            q.Status = State.Locked;
        }

        /// <summary>
        /// Status becomes Building first, so the onstart actions and the unlocked quests already
        /// see this quest as started.
        /// </summary>
        public void Start()
        {
            Status = State.Building;
            if (ActionManager.Instance != null && ActionsOnStart != String.Empty)
            {
                if (ActionManager.Instance.ReadFromScriptableObject(ActionsOnStart, this, true))
                {
                    ActionManager.Instance.AddQuestStartFinalActions(this);
                    ActionManager.Instance.Start();
                }
            }

            var qs = QuestSystem.Instance;
            
            // Ids not found in AllQuests are skipped without error.
            foreach (var q in QuestsOnStart)
            {
                if (qs.AllQuests.ContainsKey(q))
                {
                    qs.AllQuests[q].MakeAvailable();
                }
            }

            // A zero-duration quest finishes within Start, after its onstart actions are queued
            // and its QuestsOnStart are unlocked.
            if (Duration == 0)
            {
                Complete();
            }
        }

        public void StartTimer()
        {

            if (Duration == 0)
            {
                Complete();
                return;
            }
            
            // TimerActive is set before the building lookup.
            TimerActive = true;
            var b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);

            if (b == null)
            {
                return;
            }
            b.StartTimedBuild(this);
            // Absolute end time, saved at once through SaveProgress so the timer can later be
            // rebuilt with RestartTimer.
            _endTime = GetCurrentTimestamp() + Duration;
            QuestSystem.Instance.SaveProgress();
        }

        /// <summary>
        /// Rebuilds a running timer from a stored end time. Nothing happens when TimedBuilding is
        /// empty or names no building.
        /// </summary>
        public void RestartTimer(int endTime)
        {
            if (string.IsNullOrEmpty(TimedBuilding))
            {
                return;
            }

            var b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);

            if (b == null)
            {
                return;
            }
            _endTime = endTime;
            TimerActive = true;
            // Duration becomes the time left, held at 1 or more so an overdue timer is not read as
            // finished. End 1000 at time 1010 gives -10, which becomes 1.
            Duration = endTime - Quest.GetCurrentTimestamp();
            if(Duration <= 0)
                Duration = 1;
            b.StartTimedBuild(this);
        }

        /// <summary>
        /// Returns 0 once Duration is zero, whatever _endTime holds.
        /// </summary>
        public int GetEndTime()
        {
            if (Duration == 0)
            {
                return 0;
            }       
            return _endTime;
        }

        public int GetRemainingTime()
        {
            // Never negative: past the end it reports 0, which also sets the skip price.
            var rem = _endTime - GetCurrentTimestamp();
            if (rem < 0)
            {
                return 0;
            }
            return rem;
        }


        public int GetSkipPrice()
        {
            return ResourceManager.GetGameSettings().GetSpeedUpPrice(GetRemainingTime());
        }


        public bool SkipTimer()
        {
            // The time left is read before Duration is cleared. Analytics then reports time
            // already spent, such as 600 total minus 200 left gives 400.
            var remainingTime = GetRemainingTime();
            var skipPrice = GetSkipPrice();
            // Nothing changes when the coin spend fails, and the method returns false.
            if (GameController.Instance.TrySpendCoins(skipPrice, PurchaseCategory.Quests, Id))
            {
                Duration = 0;
                var b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);
                if (b == null)
                {
                    // Without a building there is no timeout to forward, so the quest completes
                    // here.
                    Complete();
                    QuestSystem.Instance.SaveProgress();
                    return true;
                }
                b.BuildTimerTimeout(true);
                TimerActive = false;
                QuestSystem.Instance.SaveProgress();

                if (AnalyticsController.HasInstance)
                {
                    AnalyticsController.Instance.TrackBuildingSpeedUp(Id, DurationTotal,
                        DurationTotal - remainingTime, skipPrice);
                }

                return true;
            }
            return false;
        }

        public string GetQuestIconName()
        {
            return IconId;
        }

        public void Update()
        {
            if (!TimerActive || Duration == 0)
                return;

            // The timer fires only once the end time is strictly in the past.
            if (_endTime < GetCurrentTimestamp() && TimedBuilding != String.Empty)
            {
                var b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);

                if (b == null)
                {
                    // Complete is reached here only when the named building is missing. Otherwise
                    // the timeout goes to the building and the timer is cleared.
                    Complete();
                    return;
                }
                b.BuildTimerTimeout(false);
                TimerActive = false;
                Duration = 0;
            }
        }

        public void Complete()
        {
            // TimedBuilding is cleared before the guard, so repeated calls still detach the quest
            // from its building.
            TimedBuilding = String.Empty;
            // The guard keeps the finish actions, analytics and unlocks from running twice.
            if (Status == State.Complete)
                return;
            
            Status = State.Complete;

            if (RanchoBlastAnalyticsController.HasInstance)
            {
                RanchoBlastAnalyticsController.Instance.QuestCompleted(this);
            }
            
            TimerActive = false;
            if (ActionManager.Instance != null && ActionsOnFinish != String.Empty)
            {
                if (ActionManager.Instance.ReadFromScriptableObject(ActionsOnFinish, this, true))
                {
                    ActionManager.Instance.AddQuestFinishFinalActions(this);
                    ActionManager.Instance.Start();
                }
            }

            var qs = QuestSystem.Instance;
            
            foreach (var q in QuestsOnFinish)
            {
                // NEXTDAY is a token, not a quest id: it advances the current chapter's day at
                // this point in the list, before any entries after it.
                if (q == "NEXTDAY")
                {
                    qs.GetCurrentChapter().NextDay();
                }

                if (qs.AllQuests.ContainsKey(q))
                {
                    qs.AllQuests[q].MakeAvailable();
                }
            }

            // Runs after all unlocks, so autostart quests that just became Available start now.
            qs.RunZeroQuests();
        }

        /// <summary>
        /// With RequiredQuests 2 the first call leaves 1 and the quest stays locked; the second
        /// makes it Available. With execute false the status still changes but the onavailable
        /// script is not run.
        /// </summary>
        public void MakeAvailable(bool execute = true)
        {
            RequiredQuests--;
            if (RequiredQuests <= 0)
            {
                Status = State.Available;

                if (ActionManager.Instance != null && ActionsOnAvailable != String.Empty)
                {
                    if (execute && ActionManager.Instance.ReadFromScriptableObject(ActionsOnAvailable, this, false))
                    {
                        ActionManager.Instance.Start();
                    }
                }
            }
        }
    }
}
