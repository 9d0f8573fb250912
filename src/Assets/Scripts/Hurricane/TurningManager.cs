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

        public float TurnPercentage => TurnAmountRemaining / 100;

        public TurningManager(SignalBus signalBus, SkillsManager skillsManager, SpawnManager spawnManager)
        {
            _skillsManager = skillsManager;
            _spawnManager = spawnManager;

            Reset();

            signalBus.Subscribe<GameReadySignal>(() =>
            {
                TurnSpeed = 15f + _skillsManager.SkillsAggregate.TurnSpeed;
                TurnRecoveryRate = 2f + _skillsManager.SkillsAggregate.TurnRecoveryRate;
            });

            signalBus.Subscribe<GameResetSignal>(() =>
            {
                Reset();
            });
        }

        public void Reset()
        {
            TurningDirection = 270;
            TurnAmountRemaining = 100;
            TurnDepletionRate = 12;
            TurnSpeed = 15f + _skillsManager.SkillsAggregate.TurnSpeed;
            TurnRecoveryRate = 2f + _skillsManager.SkillsAggregate.TurnRecoveryRate;

            TurningDirection = PlayerGameData.CurrentQuest.historicalSpawn ? _spawnManager.HistorialSpawn.Angle : _spawnManager.RandomSpawn.Angle;
        }

        public void Tick(bool left, bool right)
        {
            var speed = right ? -TurnSpeed : TurnSpeed;

            if ((left || right) && !_recovering)
            {
                TurnAmountRemaining -= TurnDepletionRate * HurricaneMover.FIXED_TIME;

                if (TurnAmountRemaining > 0 && !_recovering)
                {
                    TurningDirection += speed * HurricaneMover.FIXED_TIME;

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
                    _recovering = true;
                }
            }
            else
            {
                TurnAmountRemaining += TurnRecoveryRate * HurricaneMover.FIXED_TIME;

                if (TurnAmountRemaining > 3)
                {
                    _recovering = false;
                }
            }

            TurnAmountRemaining = Mathf.Clamp(TurnAmountRemaining, 0, 100);
        }
    }
}
