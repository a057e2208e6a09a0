/*
 * Queues battle commands produced by actor and passive-skill AIs, runs them against a battle
 * model, and converts them to and from dictionary packets for connected battles. Two queues are
 * kept: commands, filled by AddRange, AddCommand and the Run* methods, and sendCommands, filled
 * only while the CONNECT_BATTLE scene is active. ExecuteCommand dispatches every queued command to
 * its actor's controller and then empties commands. ConvertToPacket merges both queues into one
 * packet but empties only sendCommands. ConvertToBattleCommand does the reverse, rebuilding a
 * typed command from a received dictionary. SetBattleModel must run before the Run* methods, since
 * they read model.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
	
namespace Saga
{
    public class BattleLogicManager : Singleton<BattleLogicManager>
    {
        // Properties
        private List<BattleCommand> commands;
        /// <summary>
        /// Outgoing-only queue; it is filled only in the CONNECT_BATTLE scene and emptied each time
        /// ConvertToPacket builds a packet.
        /// </summary>
        private List<BattleCommand> sendCommands;
        /// <summary>
        /// Reused for every packet: ConvertToPacket clears it and returns this same instance, so a
        /// caller that keeps an earlier result sees it overwritten by the next call.
        /// </summary>
        private Dictionary<string, object> commandPacket;
        
        /// <summary>
        /// Read by the Run* methods; null until SetBattleModel is called and again after Dispose.
        /// </summary>
        public  BattleModel model;
        
        public BattleLogicManager () {
            commands = new List<BattleCommand>();
            sendCommands = new List<BattleCommand>();
            commandPacket = new Dictionary<string, object>();
        }
        /// <summary>
        /// 保持してる情報を全て破棄します
        /// </summary>
        public void Dispose()
        {
            commands.Clear();
            sendCommands.Clear();
            commandPacket.Clear();
            // After this, the Run* methods throw until SetBattleModel supplies a model again.
            model = null;
        }

        /// <summary>
        /// コマンド追加
        /// </summary>
        /// <param name="list">コマンドのリスト</param>
        public void AddRange (List<BattleCommand> list) 
        {

            // A null list is ignored; duplicates are not filtered, so a command added twice is
            // executed twice.
            if (list != null) {

                commands.AddRange (list);
            }
        }
        /// <summary>
        /// コマンド追加
        /// </summary>
        /// <param name="command">コマンド</param>
        public void AddCommand (BattleCommand command) 
        {

            if (command != null) {

                commands.Add (command);
            }
        }

        public void AddSendCommand (BattleCommand _command)
        {
        	// Outside connected battles send commands are dropped, so the send queue stays empty
        	// in other scenes.
        	if (SceneManager.Instance.CurrentScene != SceneManager.SceneId.CONNECT_BATTLE) return;
        	
            if (_command != null) {

                sendCommands.Add (_command);
            }
        }

        /// <summary>
        /// コマンド削除
        /// </summary>
        /// <param name="list">コマンドのリスト</param>
        public void RemoveRange (List<BattleCommand> list) {
            // The list must not be null; List.Remove removes only the first equal entry, so a
            // command queued twice needs to appear twice here to be fully removed.
            for (int num = 0; num < list.Count; num++) {
                commands.Remove(list[num]);
            }
        }
        /// <summary>
        /// コマンド削除
        /// </summary>
        /// <param name="command">コマンド</param>
        public void RemoveCommand (BattleCommand command) {
            commands.Remove(command);
        }

        public void RemoveAllSendCommand (string _actorId)
        {
        	if (SceneManager.Instance.CurrentScene != SceneManager.SceneId.CONNECT_BATTLE) return;
        	
            // Removes every queued send command whose actorId compares equal to the given id under
            // string.CompareTo, which is a culture-sensitive comparison.
            sendCommands.RemoveAll(x => x.actorId.CompareTo(_actorId) == 0);
        }

        public int RemoveAllCommand (string _actorId)
        {
            // Returns how many commands remain; for example, with 5 queued and 2 belonging to this
            // actor, it returns 3.
            commands.RemoveAll(x => x.actorId.CompareTo(_actorId) == 0);
            return commands.Count;
        }

        public BattleCommand ConvertToBattleCommand (Dictionary<string, object> _command)
        {
            // The actorId and method keys must be present, or the indexer throws
            // KeyNotFoundException.
            string actorId = _command["actorId"].ToString();
            string method = _command["method"].ToString();

            // These two methods yield no command, so callers must handle a null result.
            if ("UpdateStatusAilment".Equals(method) || "UpdateStatusEffectParam".Equals(method))
            {
                return null;
            }

            // A param value that is null or not a List<object> yields a command with an empty
            // parameter list.
            List<object> paramList = _command["param"] as List<object>;

            if (paramList == null)
            {
                return new BattleCommand(actorId, method, new List<object>());
            }

            List<object> param = new List<object>();


            // Each case converts loosely typed wire values into the exact types and positions the
            // actor controller's method expects; cases with a count check return null when too few
            // values arrive.
            switch (method)
            {
                case "ChangePhaseWaveMove":
                case "ChangePhaseMove":
                case "SetLookAt":
                case "SetSlerpLookAt":
                case "AddSkillPoint":
                case "SetSkillInterval":
                case "SetAttackInterval":
                    // Every element becomes a float, whatever the list length.
                    for (int i = 0; i < paramList.Count; i++)
                    {
                        param.Add(Extensions.ToFloat(paramList[i]));
                    }
                    break;

                case "ChangePhaseAttack":
                    if (paramList.Count < 5)
                    {
                        return null;
                    }

                    param.Add(Extensions.ToFloat(paramList[0]));
                    param.Add(Extensions.ToFloat(paramList[1]));
                    param.Add(Extensions.ToFloat(paramList[2]));

                    // The fourth element is a nested list of ids, each turned into a string, so
                    // the result is three floats, a string list and a bool.
                    List<object> PartyCharaIdList = paramList[3] as List<object>;
                    List<string> PartyCharaIdList2 = new List<string>();
                    for (int i = 0; i < PartyCharaIdList.Count; i++)
                    {
                        PartyCharaIdList2.Add(PartyCharaIdList[i].ToString());
                    }

                    param.Add(PartyCharaIdList2);
                    param.Add(Convert.ToBoolean(paramList[4]));
                    break;

                case "SetAnimation":
                    if (paramList.Count < 1)
                    {
                        return null;
                    }
                    // The wire int is cast back to the CharacterState enum; ConvertToPacket casts
                    // it to int again before sending.
                    param.Add((CharacterConst.CharacterState)(Extensions.ToInt(paramList[0])));
                    break;

                case "AddStatusAilment":
                    // Six ints followed by a string from the seventh element.
                    param.Add(Extensions.ToInt(paramList[0]));
                    param.Add(Extensions.ToInt(paramList[1]));
                    param.Add(Extensions.ToInt(paramList[2]));
                    param.Add(Extensions.ToInt(paramList[3]));
                    param.Add(Extensions.ToInt(paramList[4]));
                    param.Add(Extensions.ToInt(paramList[5]));
                    param.Add(paramList[6].ToString());
                    break;

                case "RemoveStatusAilment":
                    param.Add(paramList[0].ToString());
                    break;

                case "AddStatusAilmentIgnore":
                case "RemoveStatusAilmentIgnore":
                case "AddTolerance":
                case "SetNextAction":
                case "SetTargetPlayer":
                case "CreateSkillNotification":
                case "AddHp":
                case "AddChargeSkillCount":
                case "EraseAilment":
                    // Every element becomes an int, whatever the list length.
                    for (int i = 0; i < paramList.Count; i++)
                    {
                        param.Add(Extensions.ToInt(paramList[i]));
                    }
                    break;

                case "Heal":
                    if (paramList.Count < 2)
                    {
                        return null;
                    }
                    param.Add(paramList[0].ToString());
                    param.Add(Extensions.ToInt(paramList[1]));
                    break;

                case "ChangePhaseRevive":
                    if (paramList.Count < 11)
                    {
                        return null;
                    }
                    // Fixed layout of eleven values: ints at positions 0, 1, 2, 5, 9 and 10,
                    // strings at 3 and 6, bools at 4 and 7, and a float at 8.
                    param.Add(Extensions.ToInt(paramList[0]));
                    param.Add(Extensions.ToInt(paramList[1]));
                    param.Add(Extensions.ToInt(paramList[2]));
                    param.Add(paramList[3].ToString());
                    param.Add(Convert.ToBoolean(paramList[4]));
                    param.Add(Extensions.ToInt(paramList[5]));
                    param.Add(paramList[6].ToString());
                    param.Add(Convert.ToBoolean(paramList[7]));
                    param.Add(Extensions.ToFloat(paramList[8]));
                    param.Add(Extensions.ToInt(paramList[9]));
                    param.Add(Extensions.ToInt(paramList[10]));
                    break;

                case "ShowEffectRoot":
                case "RemoveStatusEffectParam":
                    if (paramList.Count < 1)
                    {
                        return null;
                    }
                    param.Add(paramList[0].ToString());
                    break;

                case "ChangePhaseDefeat":
                    if (paramList.Count < 2)
                    {
                        return null;
                    }
                    param.Add(paramList[0].ToString());
                    param.Add(Extensions.ToInt(paramList[1]));
                    break;

                case "AddStatusEffectParam":
                    // All elements but the last become ints and the last becomes a string; for
                    // example [3, 10, 2, "x"] gives 3, 10, 2 as ints followed by "x".
                    for (int i = 0; i < paramList.Count-1; i++)
                    {
                        param.Add(Extensions.ToInt(paramList[i]));
                    }
                    param.Add(paramList[paramList.Count-1].ToString());
                    break;

                case "ChangePhaseDamage":
                    if (paramList.Count < 9)
                    {
                        return null;
                    }
                    // Nine values in order: string, int, bool, int, string, bool, float, int, int.
                    param.Add(paramList[0].ToString());
                    param.Add(Extensions.ToInt(paramList[1]));
                    param.Add(Convert.ToBoolean(paramList[2]));
                    param.Add(Extensions.ToInt(paramList[3]));
                    param.Add(paramList[4].ToString());
                    param.Add(Convert.ToBoolean(paramList[5]));
                    param.Add(Extensions.ToFloat(paramList[6]));
                    param.Add(Extensions.ToInt(paramList[7]));
                    param.Add(Extensions.ToInt(paramList[8]));
                    break;

                case "Ultimateburst":
                    if (paramList.Count < 8)
                    {
                        return null;
                    }
                    // One string followed by seven floats.
                    param.Add(paramList[0].ToString());
                    param.Add(Extensions.ToFloat(paramList[1]));
                    param.Add(Extensions.ToFloat(paramList[2]));
                    param.Add(Extensions.ToFloat(paramList[3]));
                    param.Add(Extensions.ToFloat(paramList[4]));
                    param.Add(Extensions.ToFloat(paramList[5]));
                    param.Add(Extensions.ToFloat(paramList[6]));
                    param.Add(Extensions.ToFloat(paramList[7]));
                    break;
                
                case "RemoveAllAilment":
                case "RemoveAllEffectParam":
                    if (paramList.Count < 1)
                    {
                        return null;
                    }
                    // A single bool flag is the only parameter.
                    param.Add(Convert.ToBoolean(paramList[0]));
                    break;

                // These methods carry no parameters; like unknown method names in the default
                // case, they yield a command with an empty param list, and any values sent for
                // them are discarded.
                case "SetAnimationIdle":
                case "BreakBarrier":
                case "BreakShield":
                    break;

                default:
                    break;
            }

            BattleCommand com = new BattleCommand(actorId, method, param);

            return com;
        }

        /// <summary>
        /// Returns null when both queues are empty; otherwise it returns the shared commandPacket
        /// with room_id and a commands list, local commands first and send commands after.
        /// </summary>
        public Dictionary<string, object> ConvertToPacket(int _roomId)
        {
            // Cleared first so that even a null return leaves no stale packet content in the
            // dictionary.
            commandPacket.Clear();

            if (commands.Count <= 0 && sendCommands.Count <= 0)
            {
                return null;
            }
            
            // Copying means commands itself is not drained here; the same local commands are still
            // run later by ExecuteCommand.
            List<BattleCommand> convertCommands = new List<BattleCommand>(commands);
            convertCommands.AddRange (sendCommands);

            if (convertCommands.Count <= 0) return null;

            commandPacket.Add("room_id", _roomId);

            List<Dictionary<string, object>> cList = new List<Dictionary<string, object>>();
            for (int i = 0; i < convertCommands.Count; i++)
            {
                object[] param = new object [convertCommands[i].param.Count];

                for (int j = 0; j < convertCommands[i].param.Count; j++)
                {
                    // Enum parameters are stored as their int value so the packet holds plain
                    // numbers; for example, the CharacterState from SetAnimation becomes an int,
                    // which ConvertToBattleCommand reads back with ToInt.
                    Type t = convertCommands[i].param[j].GetType();

                    if (t == typeof(CharacterConst.CharacterState) ||
                        t == typeof(CharacterConst.Parameter) ||
                        t == typeof(BattleConst.AttackType) ||
                        t == typeof(BattleConst.EffectParamsType) ||
                        t == typeof(BattleConst.Element) ||
                        t == typeof(SkillConst.StatusAilment) ||
                        t == typeof(SkillConst.Ignore))
                    {
                        param[j] = (int)convertCommands[i].param[j];
                    }
                    else
                    {
                        param[j] = convertCommands[i].param[j];
                    }
                }

                // The actorId, method and param keys match the keys ConvertToBattleCommand reads
                // on the receiving side.
                Dictionary<string, object> c = new Dictionary<string, object>() {
                    {"actorId", convertCommands[i].actorId},
                    {"method", convertCommands[i].method},
                    {"param", param},
                };

                cList.Add(c);

            }

            commandPacket.Add("commands", cList);

            // Only the send queue is emptied; local commands stay queued until ExecuteCommand
            // runs.
            sendCommands.Clear();

            return commandPacket;
        }
        
        /// <summary>
        /// Runs every queued command in order, then clears the queue, so each command runs once per
        /// call.
        /// </summary>
        private void executeCommand (BattleModel _model) {
        
            // This is the manager's own list, not a copy, so the Clear below empties the real
            // queue.
            List<BattleCommand> temp = this.commands;
            
            lock (temp) {
            
                // Count is re-read on every pass, so commands appended to the list during the loop
                // also run in this same call, before the clear.
                for (int j = 0; j < temp.Count; j++) {
                
                    // The actor is looked up in the model first; if it is not found and the model
                    // is a ConnectBattleModel, player actors are searched next. Commands whose
                    // actor is found in neither place are dropped by the clear.
                    Actor actor = _model.FindActor(temp[j].actorId);
                    if (actor != null) {
                        actor.controller.ExecuteCommand(temp[j].method, temp[j].param);
                    } else {
                    	ConnectBattleModel cbModel = (_model as ConnectBattleModel);
                    	if (cbModel != null)
                    	{
                    		actor = cbModel.FindPlayerActor(temp[j].actorId);
                    		if (actor != null)
                    		{
                        		actor.controller.ExecuteCommand(temp[j].method, temp[j].param);
                    		}
                    	}
                    }
                }
                temp.Clear ();
            }
        }
        
        /// <summary>
        /// Public entry point; commands queued for actors that cannot be found are discarded rather
        /// than kept for a later call.
        /// </summary>
        public void ExecuteCommand (BattleModel _model) {
            executeCommand (_model);
        }
        
        public void SetBattleModel(BattleModel _battleModel) {
            this.model = _battleModel;
        }
        
        /// <summary>
        /// Collects wave-main commands from every character in AllCharacterList plus the skill
        /// actors; null actors and actors without CurrentLogic are skipped, and the results go into
        /// the execution queue.
        /// </summary>
        public void RunBattleWaveMain ()
        {
            List<BattleCommand> commandList = new List<BattleCommand> ();
            
            List<Actor> actorList = model.partyManager.AllCharacterList();
            actorList.AddRange (model.partyManager.skillActors);
            for (int i = 0; i < actorList.Count; i++) {

                Actor actor = actorList[i];
                ActorAI ai = actor != null ? actor.CurrentLogic : null;

                if (ai != null) {
                    commandList.AddRange (ai.RunBattleWaveMain ());
                }
            }
            
            BattleLogicManager.Instance.AddRange(commandList);
        }
        
        /// <summary>
        /// Returns early when there are no passive skills; otherwise every non-null skill AI
        /// contributes its wave-main commands to the execution queue.
        /// </summary>
        public void RunPassivSkill ()
        {
            if (this.model.passiveSkills == null || this.model.passiveSkills.Count <= 0) return;
            
            List<BattleCommand> commandList = new List<BattleCommand> ();
            
            List<BattleSkillAI> skillAIList = this.model.passiveSkills;
            for (int i = 0; i < skillAIList.Count; i++)
            {
                BattleSkillAI skillAI = skillAIList[i];
                
                if (skillAI != null) {
                    commandList.AddRange (skillAI.RunBattleWaveMain ());
                }
            }
            
            BattleLogicManager.Instance.AddRange(commandList);
        }

        /// <summary>
        /// Unlike RunBattleWaveMain, only enemy-party actors and skill actors are polled; the enemy
        /// list is copied first, so adding the skill actors does not extend enemyParty itself.
        /// </summary>
        public void RunUltimateMain() {
            List<BattleCommand> commandList = new List<BattleCommand>();

            List<Actor> actorList = new List<Actor>(model.partyManager.enemyParty);
            actorList.AddRange (model.partyManager.skillActors);

            for (int i = 0; i < actorList.Count; i++) {

                Actor actor = actorList[i];
                ActorAI ai = actor != null ? actor.CurrentLogic : null;

                if (ai != null) {
                    commandList.AddRange(ai.RunBattleWaveMain());
                }
            }

            BattleLogicManager.Instance.AddRange(commandList);
        }
    }
}
