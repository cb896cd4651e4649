/*
 * Holds a player's saved game state (gold, planets with their places and towers, pause timing and
 * player context) and the rules that advance it over time. LoadInstance reads the XML form from
 * player prefs, falling back to a file in the persistent data path, and returns null when neither
 * gives data; Save writes both copies. GetMoment gives time in whole seconds, and the princess,
 * gold, attack, cooldown and donat timers all store such moments and take progress from their
 * difference to now. Most place transitions go through ChangeState, which stamps the state time,
 * clears or prepares the tower and raises Game.Instance.m_onChangePlaceState. Purchases check and
 * subtract Game.Instance.m_iGold rather than the serialized m_iGolds field.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using System.IO;
using System.Xml.Serialization;
using System;


namespace Data
{
    public class GameDataLoader
    {
        /// <summary>
        /// Player prefs are tried first and win whenever the "save" string is non-empty; the file
        /// is read only when prefs are empty or fail to deserialize.
        /// </summary>
        public static GameData LoadInstance()
        {
            GameData gameData = null;
            // Any exception here is swallowed, so a corrupt prefs string falls through to the file
            // attempt instead of ending the load.
            try
            {
                    string save = PlayerPrefs.GetString("save", string.Empty);
                    if (save.Length > 0)
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(GameData));

                        using (StringReader reader = new StringReader(save))
                        {
                            gameData = (GameData)serializer.Deserialize(reader);
                            return gameData;
                        }
                    }
            }
            catch (Exception e)
            {
              
            }

            try
            {

                // This is the same path Save writes, so the file is a second copy of the prefs
                // data.
                string path = Application.persistentDataPath + @"\save.xml";
                // A missing file ends the load with null; callers must be ready to build fresh
                // data themselves.
                if ( !System.IO.File.Exists(path)) return null;
                XmlSerializer serializer = new XmlSerializer(typeof(GameData));
                using (var stream = new FileStream(path, FileMode.Open))
                {
                    if (stream == null ) return null;
                    gameData = (GameData)serializer.Deserialize(stream);
                    stream.Close();
                    return gameData;
                }
            }
            catch (Exception e)
            {
            }

            // Reached only when the file read threw.
            return null;
        }


    }
    [Serializable]
    public class GameData
    {
        /// <summary>
        /// Field initializers run before either constructor body, so a fresh GameData starts at
        /// version 2 with an empty planet list and a new PlayerContext.
        /// </summary>
        public int m_iVersion = 2;
        public int m_iGolds;
        public List<Planet> m_arPlanets = new List<Planet>();
        public int m_iCurrentPlanetPlace;
        public int m_iBeginPauseMoment;
        public int m_iEndPauseMoment;
        /// <summary>
        /// Subtracted from every moment GetMoment returns; Pause resets it to 0.
        /// </summary>
        public int m_iPausedTime;
        public PlayerContext m_playerContext = new PlayerContext();
        [System.NonSerialized]
        public bool Paused;
        public int m_iDonatPrice = 10;
        public int m_iDonatPriceLvlEpx = 10;

        /// <summary>
        /// Parameterless form used by XmlSerializer, which needs it to create the object before
        /// filling fields from the saved XML.
        /// </summary>
        public GameData()
        {
            Paused = false;
        }

        /// <summary>
        /// Builds the starting game: block levels at 0, one Ability per EAbilityType slot, three
        /// DESTROY_BLOCK uses, 50 gold and three planets. The bool argument only selects this
        /// overload; its value is not read.
        /// </summary>
        public GameData(bool bLoadDefault)
        {

            Paused = false;

            for (int i = 0; i < m_playerContext.m_arBlocksLevel.Length; i++ )
            {
                m_playerContext.m_arBlocksLevel[i] = 0;
            }

            for (int i = 0; i < m_playerContext.m_arAbilities.Length; i++)
            {
                // The loop index is cast to EAbilityType, so slot i always holds the ability of
                // type i, matching the (int)eType lookups elsewhere.
                m_playerContext.m_arAbilities[i] = new Ability((EAbilityType)i, GetMoment());
            }

            m_playerContext.m_arAbilities[(int)EAbilityType.DESTROY_BLOCK].m_iCountInPlayer = 3;

            m_iGolds = 50;
            
            {
                Planet planetBegin = new Planet();
                planetBegin.m_strName = "Begin";
                planetBegin.m_iPrincessCount = 1;
                planetBegin.m_iOldPrincessGenTime = GetMoment();
                planetBegin.m_iPrincessGenRate = 60;
                planetBegin.m_iHerosCount = 1;
                planetBegin.m_fHerosPower = 1.0f;
                planetBegin.m_fAttackChansePerSecond = 3.0f;
                planetBegin.m_iMaxPrincesCount = 5;
                planetBegin.m_iGoldGenRate = 5;

                // Cooldowns are written as minutes times 60 because CalcTowerCrushedPrice compares
                // them with GetMoment seconds, so 60*3 is a three-minute crush cooldown.
                planetBegin.m_arPlaces.Add( new Place() { m_iIndex = 0, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 25, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*3});
                // Place 1 is the only place that starts READY, so GeneratePrinces can run on this
                // planet before anything is bought.
                planetBegin.m_arPlaces.Add( new Place() { m_iIndex = 1, m_eState = EPlaceState.READY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 50, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*10});
                planetBegin.m_arPlaces.Add( new Place() { m_iIndex = 2, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 70, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*20 });
                planetBegin.m_arPlaces.Add( new Place() { m_iIndex = 3, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 100, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*30 });
                planetBegin.m_arPlaces.Add( new Place() { m_iIndex = 4, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 170, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*35 });

                m_arPlanets.Add(planetBegin);
            }

            {
                Planet planetSecond = new Planet();
                planetSecond.m_strName = "Second";
                planetSecond.m_iPrincessCount = 0;
                planetSecond.m_iOldPrincessGenTime = GetMoment();
                planetSecond.m_iPrincessGenRate = 120;
                planetSecond.m_iHerosCount = 1;
                planetSecond.m_fHerosPower = 7.0f;
                planetSecond.m_fAttackChansePerSecond = 3.0f;
                planetSecond.m_iMaxPrincesCount = 3;
                planetSecond.m_iGoldGenRate = 3;

                planetSecond.m_arPlaces.Add(new Place() { m_iIndex = 0, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 350, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*60 });
                planetSecond.m_arPlaces.Add(new Place() { m_iIndex = 1, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 250, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*80 });
                planetSecond.m_arPlaces.Add(new Place() { m_iIndex = 2, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 700, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*90 });

                m_arPlanets.Add(planetSecond);
            }

            {
                Planet planetFrozen = new Planet();
                planetFrozen.m_strName = "Frozen";
                planetFrozen.m_iPrincessCount = 0;
                planetFrozen.m_iOldPrincessGenTime = GetMoment();
                planetFrozen.m_iPrincessGenRate = 180;
                planetFrozen.m_iHerosCount = 1;
                planetFrozen.m_fHerosPower = 14.0f;
                planetFrozen.m_fAttackChansePerSecond = 3.0f;
                planetFrozen.m_iMaxPrincesCount = 3;
                planetFrozen.m_iGoldGenRate = 1;

                planetFrozen.m_arPlaces.Add(new Place() { m_iIndex = 0, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 3500, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*240 });
                planetFrozen.m_arPlaces.Add(new Place() { m_iIndex = 1, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 2000, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*300});
                planetFrozen.m_arPlaces.Add(new Place() { m_iIndex = 2, m_eState = EPlaceState.NEED_BUY, m_iStateTime = 0, m_tower = null, m_iGoldCost = 7000, m_fDonatPriceMult = 1.0f, m_iMaxTowerCrushedCooldown = 60*360});

                m_arPlanets.Add(planetFrozen);
            }


        }


        /// <summary>
        /// Two independent try blocks: a failed file write does not stop the prefs copy, and the
        /// reverse.
        /// </summary>
        public void Save()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(GameData));
                using (FileStream writer = new FileStream(Application.persistentDataPath + @"\save.xml", FileMode.Create))
                {
                    serializer.Serialize(writer, this);
                    writer.Close();
                }
            }
            catch (Exception e)
            {
            }


            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(GameData));

                string result = string.Empty;

                using (StringWriter writer = new StringWriter())
                {
                    
                    serializer.Serialize(writer, this);
                    result = writer.ToString();

                    
                }

                // PlayerPrefs.Save flushes prefs to storage at once rather than waiting for the
                // application to quit.
                PlayerPrefs.SetString("save", result);
                PlayerPrefs.Save();

            }
            catch (Exception e)
            {
            }

        }


        /// <summary>
        /// Only sets the flag and clears the accumulated paused time; the begin and end pause
        /// moments are left as they are.
        /// </summary>
        public void Pause(bool bPause)
        {
            Paused = bPause;
            m_iPausedTime = 0;
        }

        public int GetPausedTime()
        {
            // Example: begin 100 and end 160 give 60 seconds; the result is negative while begin
            // is past end.
            return (m_iEndPauseMoment - m_iBeginPauseMoment);
        }

        public Planet FindPlanet(string strName)
        {
            foreach( var planet in m_arPlanets )
            {
                if ( planet.m_strName == strName ) return planet;
            }
            return null;
        }

        /// <summary>
        /// Linear search by m_iIndex, not list position; returns null when no place has that index.
        /// </summary>
        public Place FindPlace(Planet planet, int iIndex)
        {
            foreach (var place in planet.m_arPlaces)
            {
                if (place.m_iIndex == iIndex) return place;
            }
            return null;
        }

        public Planet GetCurrentPlanet()
        {
            return FindPlanet(m_playerContext.m_strCurrentPlanet);
        }


        public Place GetCurrentPlace()
        {
            var planet = FindPlanet(m_playerContext.m_strCurrentPlanet);
            // The place is looked up through Game.Instance.Data rather than this object.
            return Game.Instance.Data.FindPlace(planet, m_iCurrentPlanetPlace);
        }

        /// <summary>
        /// Each place holding a tower counts toward the cap alongside collected and waiting
        /// princesses. Example: cap 5, two towers, one collected, one waiting gives 4, so false.
        /// </summary>
        public bool HaveMaxPrincess(Planet planet)
        {
            int iTowers = 0;

            foreach ( var place in planet.m_arPlaces )
            {
                if ( place.m_tower != null ) iTowers++;
            }

            return ((iTowers + planet.m_iCollectedPrinces + planet.m_iPrincessCount) >= planet.m_iMaxPrincesCount);
        }

        /// <summary>
        /// Seconds since a fixed reference moment, minus m_iPausedTime. When the begin pause moment
        /// lies past the end one, the two Pause calls zero m_iPausedTime first, leaving Paused
        /// true.
        /// </summary>
        public int GetMoment()
        {
            if (m_iBeginPauseMoment > m_iEndPauseMoment)
            {
                Pause(false);
                Pause(true);
            }

            return (int)(System.DateTime.Now - new DateTime(2015, 1, 1)).TotalSeconds - m_iPausedTime;
        }


        /// <summary>
        /// pause is true when the NEED_BUY_SECOND_GROUND help bit is clear. In that case every
        /// towered place is put under attack at once and towers stop at 0 hp without crushing.
        /// </summary>
        public void UpdateAttacks(Planet planet)
        {
            bool pause = (m_playerContext.m_iHelpState & (int)EHelpState.NEED_BUY_SECOND_GROUND) == 0;
            int iRecreateAttackTime = 100;

            foreach (var place in planet.m_arPlaces)
            {
                if (place.m_tower == null) continue;

                if (place.m_eState == EPlaceState.ATTACKED)
                {
                    // Hp is recomputed from the start-of-attack value and the seconds since
                    // m_iStateTime, not decremented, so calling this rarely or often gives the
                    // same result. Example: start 20, power 7.0, 2 seconds in gives 6.
                    place.m_tower.m_iHp = place.m_iTowerHpWhenStartAttack - (int)((GetMoment() - place.m_iStateTime) * planet.m_fHerosPower);
                    
                    // The clamp keeps hp at or below max even if elapsed time comes out negative.
                    if ( place.m_tower.m_iHp > place.m_tower.m_iMaxHp )
                    {
                        place.m_tower.m_iHp = place.m_tower.m_iMaxHp;
                    }

                    if (place.m_tower.m_iHp < 0)
                    {
                        place.m_tower.m_iHp = 0;
                        if ( pause ) continue;
                        ChangeState(place, EPlaceState.CRUSH);
                    }
                }
                else
                {
                    if ( pause )
                    {
                        place.m_iTowerHpWhenStartAttack = place.m_tower.m_iHp;
                        ChangeState(place, EPlaceState.ATTACKED);
                    }
                    else if (place.m_iOldCheckTime == 0)
                    {
                        // The first visit only records a reference moment; random attack rolls
                        // start on the next visit.
                        place.m_iOldCheckTime = GetMoment();
                    }
                    else
                    {
                        int dt = GetMoment() - place.m_iOldCheckTime;
                        // Fewer than 3 seconds since the last check skips the place, limiting how
                        // often random rolls run.
                        if (dt < 3) continue;

                        int olddonat = place.m_tower.m_iDonats;

                        UpdateDonats(place);
                        // The check time is reset to now, so m_iOldCheckTime - dt below is the
                        // start of the window just examined.
                        place.m_iOldCheckTime = GetMoment();

                        // While donats remain the tower cannot be attacked.
                        if (place.m_tower.m_iDonats > 0) continue;

                        if (olddonat > 0)
                        {
                            // When donats just ran out, the window is measured from the moment
                            // they ended, so attacks may be rolled across the whole unprotected
                            // span.
                            dt = GetMoment() - place.m_tower.m_iEndDonatsMoment;
                        }

                        int iAttackMoment = -1;

                        int step = 1;
                        // Long windows are sampled sparsely to cap the number of rolls near 100.
                        // Example: dt 250 gives step 2, so 125 rolls over seconds 0, 2, ..., 248.
                        if (dt > iRecreateAttackTime)
                        {
                            step = dt / iRecreateAttackTime;
                        }

                        for (int i = 0; i < dt; i += step)
                        {
                            float fRand = UnityEngine.Random.value * 100.0f;
                            // Random.value is in [0,1], so the chance is a percentage per rolled
                            // second: 3.0 means a 3% chance per roll.
                            if (fRand < planet.m_fAttackChansePerSecond)
                            {
                                iAttackMoment = place.m_iOldCheckTime - dt + i;
                                break;
                            }
                        }

                        // -1 marks no attack; the first successful roll gives a backdated attack
                        // moment inside the window.
                        if (iAttackMoment > 0)
                        {
                            place.m_iTowerHpWhenStartAttack = place.m_tower.m_iHp;
                            ChangeState(place, EPlaceState.ATTACKED, iAttackMoment);
                            // The attack is backdated, so hp already reflects damage dealt since
                            // then, possibly below zero.
                            place.m_tower.m_iHp = place.m_iTowerHpWhenStartAttack - (int)((GetMoment() - place.m_iStateTime) * planet.m_fHerosPower);
                            if (place.m_tower.m_iHp > place.m_tower.m_iMaxHp)
                            {
                                place.m_tower.m_iHp = place.m_tower.m_iMaxHp;
                            }

                            if (place.m_tower.m_iHp < 0)
                            {
                                // Finds when hp actually reached zero. Example: power 1.0, hp -20
                                // gives now - 20, so the crush is stamped 20 seconds ago.
                                int moment = GetMoment() - (int)(-place.m_tower.m_iHp / planet.m_fHerosPower);
                                place.m_tower.m_iHp = 0;
                                if (pause) continue;
                                ChangeState(place, EPlaceState.CRUSH, moment);
                            }
                        }
                    }


                }

            }
        }

        public void Event_AddPrincess()
        {
            var planet = GetCurrentPlanet();
            // Tops up to one waiting princess only when none is waiting, and restarts the
            // generation timer in both cases.
            if (planet.m_iPrincessCount == 0)
            {
                planet.m_iPrincessCount = 1;
            }
            planet.m_iOldPrincessGenTime = GetMoment();
        }

        public void Event_AddGolds50()
        {
            Game.Instance.m_iGold.Value += 50;
        }


        /// <summary>
        /// Nothing is generated until at least one place on the planet has left NEED_BUY.
        /// </summary>
        public void GeneratePrinces(Planet planet)
        {
            bool bHaveUnlockedPlace = false;

            foreach (var place in planet.m_arPlaces)
            {
                if (place.m_eState != EPlaceState.NEED_BUY)
                {
                    bHaveUnlockedPlace = true;
                    break;
                }
            }

            if (!bHaveUnlockedPlace) return;

            // Integer division keeps whole intervals only. Example: rate 60 and 150 seconds
            // elapsed give 2.
            int iPrinces = (Game.Instance.Data.GetMoment() - planet.m_iOldPrincessGenTime) / planet.m_iPrincessGenRate;
            if (planet.m_iCollectedPrinces + planet.m_iPrincessCount + iPrinces > planet.m_iMaxPrincesCount)
            {
                // Clamps waiting princesses so that waiting plus collected equals the cap exactly.
                planet.m_iPrincessCount = planet.m_iMaxPrincesCount - planet.m_iCollectedPrinces;
            }
            else
            {
                planet.m_iPrincessCount += iPrinces;
            }

            // The timer resets to now, so the remainder (30 seconds in the example above) is not
            // carried over.
            planet.m_iOldPrincessGenTime = GetMoment();
        }

        public int CalcGoldsHave(Place place)
        {
            // Divides before multiplying, so partial intervals earn nothing. Example: 17 seconds,
            // rate 5, mult 2 gives 3*2 = 6, capped at m_iGoldsMax.
            int iGoldsHave = (Game.Instance.Data.GetMoment() - place.m_tower.m_iOldGoldsGenTime) / place.m_tower.m_iGoldsGenRate * place.m_tower.m_iGoldMult;
            if (iGoldsHave > place.m_tower.m_iGoldsMax)
            {
                return place.m_tower.m_iGoldsMax;
            }

            return iGoldsHave;
        }

        public void CollectGold(Place place)
        {
            Game.Instance.m_onStartDialog.Invoke("first_collect_gold");

            int iGoldsHave = CalcGoldsHave(place);
            Game.Instance.m_iGold.Value += iGoldsHave;
            // Resetting to now drops any unfinished interval and any gold above the cap.
            place.m_tower.m_iOldGoldsGenTime = GetMoment();
        }


        public void AttackHeros(Place place)
        {
            Game.Instance.m_onStartDialog.Invoke("first_attack_knight");

            // Each call is one hit; the random 4 to 14 hero hp set by ChangeState decides how many
            // hits are needed.
            place.m_tower.m_iHeroHp--;

            if (place.m_tower.m_iHeroHp <= 0)
            {
                Game.Instance.m_onStartDialog.Invoke("first_attack_knight_complite");
                // Moving from ATTACKED to TOWER makes ChangeState unlock the defender achievement
                // when connected.
                ChangeState(place, EPlaceState.TOWER);
            }

            if(place.m_tower.m_iHeroHp <= 0 && UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
            {
                Game.Instance.m_leadbordKillsCount += 1;

                UM_GameServiceManager.Instance.SubmitScore("leaderboard_best_warrior", Game.Instance.m_leadbordKillsCount);
                UM_GameServiceManager.Instance.IncrementAchievement("achievement_barbarian", 1);
            }

        }

        public int GetBlockCurrHp(EBlockName name)
        {
            // Row is the block type, column the player's level for it, so the level must stay in
            // 0..5 (s_iMaxBlockLevel).
            return Data.StaticData.s_blockLevelInfo[(int)name, m_playerContext.m_arBlocksLevel[(int)name]].m_iHp;
        }

        /// <summary>
        /// A non-negative iMoment is the moment the new state began; else it begins now.
        /// </summary>
        public void ChangeState(Place place, EPlaceState state, int iMoment = -1)
        {
            if (iMoment < 0)
            {
                place.m_iStateTime = GetMoment();
            }
            else
            {
                place.m_iStateTime = iMoment;
            }

            // Must run before the state is overwritten below, since it compares the old state with
            // the new one.
            if (place.m_eState == EPlaceState.ATTACKED && state == EPlaceState.TOWER)
            {
                if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
                {
                    UM_GameServiceManager.Instance.UnlockAchievement("achievement_defender");
                }
            }

            place.m_eState = state;


            if ( state == EPlaceState.CRUSH )
            {
                Game.Instance.m_onStartDialog.Invoke("first_tower_crush");
                // CRUSH and READY both drop the tower, so callers must not touch place.m_tower
                // afterwards.
                place.m_tower = null;
            }

            if (state == EPlaceState.READY)
            {
                place.m_tower = null;
            }

            if (state == EPlaceState.ATTACKED)
            {
                // Needs a non-null tower; Random.Range with ints excludes the upper bound, giving
                // 4 to 14 hits.
                place.m_tower.m_iHeroHp = UnityEngine.Random.Range(4, 15);
            }

            // Resets the attack-roll reference so UpdateAttacks measures its next window from this
            // change.
            place.m_iOldCheckTime = GetMoment();

            // Raised last so listeners see the final state and tower.
            Game.Instance.m_onChangePlaceState.Invoke(place);
        }


        public bool TryBuyPlace(Place place)
        {
            if (place.m_iGoldCost > Game.Instance.m_iGold.Value)
            {
                return false;
            }

            // Stays true only when every place on the current planet is still NEED_BUY, so the
            // princess timer restarts with the first purchase and no time is counted before it.
            bool bHaveUnlockedPlace = true;

            foreach (var place2 in GetCurrentPlanet().m_arPlaces)
            {
                if (place2.m_eState != EPlaceState.NEED_BUY)
                {
                    bHaveUnlockedPlace = false;
                }
            }

            if (bHaveUnlockedPlace)
            {
                GetCurrentPlanet().m_iOldPrincessGenTime = GetMoment();
            }

            Game.Instance.m_iGold.Value -= place.m_iGoldCost;
            // The state is set directly, so unlike ChangeState this raises no place-state event
            // and leaves m_iStateTime unchanged.
            place.m_eState = EPlaceState.READY;

            
            return true;      
        }

        public int GetDonatPrice(Place place)
        {
            // -1 signals that no more can be bought. Example otherwise: cost 50, two owned, step
            // 10, mult 1.0 gives (50+20)*1 = 70.
            if (place.m_tower.m_iDonats >= 5) return -1;

            return (int)((place.m_iGoldCost + place.m_tower.m_iDonats * m_iDonatPriceLvlEpx) * place.m_fDonatPriceMult);
        }


        /// <summary>
        /// Uses up one donat for each full s_timeAddedByOneDonat seconds since m_iBuyDonatsMoment,
        /// moving that moment forward. Example: three bought at T, now T+15000: two are used, the
        /// moment ends at T+14400, one remains, and m_iEndDonatsMoment is T+14400.
        /// </summary>
        public void UpdateDonats(Place place)
        {
            if (place.m_tower.m_iDonats > 0)
            {
                while (true)
                {
                    if (place.m_tower.m_iDonats > 0)
                    {
                        int iTimeLast = Game.Instance.Data.GetMoment() - place.m_tower.m_iBuyDonatsMoment;

                        // The strict comparison means exactly 7200 seconds does not yet use one
                        // up.
                        if ((iTimeLast - StaticData.s_timeAddedByOneDonat) > 0 )
                        {
                            place.m_tower.m_iDonats--;
                            place.m_tower.m_iBuyDonatsMoment += StaticData.s_timeAddedByOneDonat;
                            place.m_tower.m_iEndDonatsMoment = place.m_tower.m_iBuyDonatsMoment;
                            continue;
                        }
                    }

                    break;
                }
                
            }
        }

        public bool TryBuyDonat(Place place)
        {
            int price = GetDonatPrice(place);

            if(  price > Game.Instance.m_iGold.Value ) return false;

            // Needed separately because the -1 price passes the gold check above.
            if ( place.m_tower.m_iDonats >= 5 ) return false;

            place.m_tower.m_iDonats++;
            // Each purchase restarts the countdown from now for the whole stack.
            place.m_tower.m_iBuyDonatsMoment = GetMoment();
            Game.Instance.m_iGold.Value -= price;

            return true;
        }

        public int CalcAbilityPrice(EAbilityType eType )
        {
            var ability = m_playerContext.m_arAbilities[(int)eType];
            var info = Data.StaticData.s_abilityShopItemInfo[(int)eType];

            // b = basePrice * c * k + basePrice
            if (ability.m_iCountInPlayer == 0) return info.m_iPrice;

            // Example: FIX_TOWER base 20, mult 0.3, two owned gives 20 + (int)12 = 32. The count-0
            // branch gives the same base price.
            return info.m_iPrice + (int)(ability.m_iCountInPlayer * info.m_iPrice * info.m_fCountMult);
        }

        public bool CanBuyAbility(EAbilityType eType)
        {
            if (CalcAbilityPrice(eType) > Game.Instance.m_iGold.Value) return false;

            return true;
        }

        public bool TryBuyAbility(EAbilityType eType)
        {
            var ability = m_playerContext.m_arAbilities[(int)eType];
            if ( CanBuyAbility(eType))
            {
                // Price is taken before the count goes up, so the player pays for the current
                // count.
                Game.Instance.m_iGold.Value -= CalcAbilityPrice(eType);
                ability.m_iCountInPlayer++;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Each call lowers every ability's cooldown by one and floors it at 0; TryUseAbility
        /// accepts only 0.
        /// </summary>
        public void OnStepAbilityCooldown()
        {
            foreach( var abil in m_playerContext.m_arAbilities)
            {
                abil.m_iCooldown--;
                if( abil.m_iCooldown < 0 ) abil.m_iCooldown = 0;
            }
        }

        public int CalcTowerCrushedPrice(Place place)
        {
            // Remaining crushed cooldown in seconds; once it has passed the price stays at 1.
            int lastKd = (place.m_iStateTime + place.m_iMaxTowerCrushedCooldown) - Game.Instance.Data.GetMoment();
            if (lastKd < 0) lastKd = 0;
            // Example: cooldown 180, 80 seconds since the crush gives 100 remaining, 100*0.1 = 10,
            // plus 1 makes 11.
            return (int)(lastKd * StaticData.s_crushedTowerMoneyPerSec) + 1;
        }

        public bool TryBuyCrushedPlace(Place place)
        {
            int price = CalcTowerCrushedPrice(place);
            if (Game.Instance.m_iGold.Value >= price)
            {
                Game.Instance.m_iGold.Value -= price;
                // Goes through ChangeState, so the place is stamped, the event fires and the tower
                // is cleared.
                Game.Instance.Data.ChangeState(place, EPlaceState.READY);
                return true;
            }
            return false;
        }

        public bool TryUseAbility(EAbilityType eType)
        {
            var ability = m_playerContext.m_arAbilities[(int)eType];
            var info = Data.StaticData.s_abilityShopItemInfo[(int)eType];

            // Both a finished cooldown and a positive count are required; a failed check changes
            // nothing.
            if (ability.m_iCooldown != 0) return false;
            if (ability.m_iCountInPlayer <= 0) return false;

            ability.m_iCountInPlayer--;
            ability.m_iUseMoment = GetMoment();
            ability.m_iCooldown = info.m_iCooldown;

            return true;
        }

        public bool IsSuccesfulPlayingDlg(string strName)
        {
            foreach (var dlgname in m_playerContext.m_arSuccessfulDialogs)
            {
                if (dlgname == strName) return true;
            }

            return false;
        }

        public void AddDlgSuccess(string strName)
        {
            // Appends without checking for duplicates; IsSuccesfulPlayingDlg still answers true
            // for repeated names.
            m_playerContext.m_arSuccessfulDialogs.Add(strName);
        }


        public int GetDestroyPrice(Place place)
        {
            // Integer half of the place cost. Example: 25 gives 12.
            return place.m_iGoldCost / 2;
        }

        public bool TryDestroyPrice(Place place)
        {
            int iPrice = GetDestroyPrice(place);
            if (Game.Instance.m_iGold.Value < iPrice) return false;
            Game.Instance.m_iGold.Value -= iPrice;

            // READY clears the tower through ChangeState, so the place can be built on again.
            ChangeState(place, EPlaceState.READY );
            return true;
            
        }
    }
}
