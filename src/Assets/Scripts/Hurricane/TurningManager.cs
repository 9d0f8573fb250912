/*
 * Tracks the hurricane's heading in degrees and a turn budget that holding a turn button drains
 * and releasing refills. Reset sets the defaults, adds the skill bonuses to speed and recovery
 * rate, and takes the starting heading from the historical or the random spawn point, depending on
 * the current quest. GameReadySignal reapplies the skill bonuses, and GameResetSignal calls Reset.
 * Tick changes the heading only while budget remains; running out locks turning until recovery
 * lifts the budget past a minimum.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Spawns;
using System;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Hurricane
{
    public class TurningManager
    {
        private readonly SkillsManager _skillsManager;
        private readonly SpawnManager _spawnManager;

        public float TurningDirection;
        public float TurnAmountRemaining;
        public float TurnSpeed;
        public float TurnDepletionRate;
        public float TurnRecoveryRate;

        private bool _recovering;

        public float TurnPercentage => TurnAmountRemaining / Consts.defaultMaxTurnAmount;

        public TurningManager(SignalBus signalBus, SkillsManager skillsManager, SpawnManager spawnManager)
        {
            _skillsManager = skillsManager;
            _spawnManager = spawnManager;

            Reset();

            signalBus.Subscribe<GameReadySignal>(() =>
            {
                TurnSpeed = Consts.defaultTurnSpeed + _skillsManager.SkillsAggregate.TurnSpeed;
                TurnRecoveryRate = Consts.defaultTurnRecoveryRate + _skillsManager.SkillsAggregate.TurnRecoveryRate;
            });

            signalBus.Subscribe<GameResetSignal>(() =>
            {
                Reset();
            });
        }

        public void Reset()
        {
            TurningDirection = 270;
            TurnAmountRemaining = Consts.defaultMaxTurnAmount;
            TurnDepletionRate = Consts.defaultTurnDepletionRate;
            TurnSpeed = Consts.defaultTurnSpeed + _skillsManager.SkillsAggregate.TurnSpeed;
            TurnRecoveryRate = Consts.defaultTurnRecoveryRate + _skillsManager.SkillsAggregate.TurnRecoveryRate;

            TurningDirection = PlayerGameData.CurrentQuest.historicalSpawn ? _spawnManager.HistorialSpawn.Angle : _spawnManager.RandomSpawn.Angle;
        }

        public void Tick(bool left, bool right)
        {
            // Holding right subtracts from the heading and holding only left adds to it; if both
            // are held, right decides the direction.
            var speed = right ? -TurnSpeed : TurnSpeed;

            if ((left || right) && !_recovering)
            {
                TurnAmountRemaining -= TurnDepletionRate * Consts.timeStep;

                if (TurnAmountRemaining > 0 && !_recovering)
                {
                    TurningDirection += speed * Consts.timeStep;

                    // Wrap: a heading past 360 snaps to 0 and one below 0 snaps to 360, dropping
                    // the overshoot.
                    if (TurningDirection > 360)
                    {
                        TurningDirection = 0;
                    }

                    if (TurningDirection < 0)
                    {
                        TurningDirection = 360;
                    }
                }
                else
                {
                    // Once drained, _recovering sends every later Tick to the refill branch, even
                    // while a button is held, until the budget rises above
                    // Consts.minimumTurningAmount.
                    _recovering = true;
                }
            }
            else
            {
                TurnAmountRemaining += TurnRecoveryRate * Consts.timeStep;

                if (TurnAmountRemaining > Consts.minimumTurningAmount)
                {
                    _recovering = false;
                }
            }

            TurnAmountRemaining = Mathf.Clamp(TurnAmountRemaining, 0, Consts.defaultMaxTurnAmount);
        }
    }
}
