/*
 * Drives one pooled cloud. Spawning gives it a random heading, speed, growth rate, lifetime and
 * peak temperature, and each Tick moves it, changes its Temperature and scales the object to
 * match. Temperature climbs to the peak, is held there while a timer runs, and falls once the
 * timer passes the lifetime. Contact with a hurricane, or being over land, drains it further while
 * the water-vapour skill is positive. Collisions with Hurricane-tagged objects set the contact
 * flag and raise enter and exit signals.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Game;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Clouds
{
    public class Cloud : MonoBehaviour
    {
        /// <summary>
        /// The spawn position flows through Reinitialize into Spawn when a cloud leaves the pool,
        /// and OnDespawned calls Despawn when it goes back.
        /// </summary>
        public class Pool : MemoryPool<Vector2, Cloud>
        {
            protected override void OnCreated(Cloud item)
            {

            }

            protected override void OnDestroyed(Cloud item)
            {

            }

            protected override void OnSpawned(Cloud item)
            {

            }

            protected override void OnDespawned(Cloud item)
            {
                item.Despawn();
            }

            protected override void Reinitialize(Vector2 position, Cloud item)
            {
                item.Spawn(position);
            }
        }

        public SpriteRenderer Cloud1;
        public SpriteRenderer Cloud2;
        public List<Sprite> Clouds;

        public GameObject CloudParent;
        public string Id;

        public float Temperature = 0.01f;

        private SignalBus _signalBus;
        private MapHelper _mapHelper;
        private SkillsManager _skillsManager;
        private MapManager _mapManager;
        private Color _cloud1Color;
        private Color _cloud2Color;
        private bool _flipCloud1;
        private bool _flipCloud2 = true;
        private Vector3 _scale;
        private Vector2 _position;
        private Vector2 _velocity;
        private bool _isOverLand;
        private bool _hurricaneInContact;

        private float _growthRate;
        private float _liveTime;
        private float _liveTimer;
        private float _maxTemp;

        [Inject]
        public void Init(SignalBus signalBus, MapHelper mapHelper, SkillsManager skillsManager, MapManager mapManager)
        {
            _signalBus = signalBus;
            _mapHelper = mapHelper;
            _skillsManager = skillsManager;
            _mapManager = mapManager;
        }

        public void Spawn(Vector2 position)
        {
            Id = System.Guid.NewGuid().ToString();
            _position = position;
            Temperature = 0.01f;

            // The heading is a whole degree from 0 to 359 and the speed lies in [0.025, 0.05]. For
            // example, 90 degrees gives direction (0, 1), which is then scaled by the speed.
            var degToGo = UnityEngine.Random.Range(0, 360);
            var velocity = UnityEngine.Random.Range(0.025f, 0.050f);
            var rad = degToGo * Mathf.Deg2Rad;

            Vector2 v2 = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));

            _velocity = v2 * velocity;

            _growthRate = UnityEngine.Random.Range(0.1f, 0.5f);
            _liveTime = UnityEngine.Random.Range(30f, 120f);
            _maxTemp = UnityEngine.Random.Range(4f, 12f);
            _liveTimer = 0;

            gameObject.SetActive(true);

            _signalBus.Fire(new CloudCreatedSignal(this));

            // Despawn uses TryUnsubscribe, so a second Despawn call, for example from both a reset
            // and the pool, does not fail on the missing subscription.
            _signalBus.Subscribe<GameResetSignal>(Despawn);
        }

        public void Despawn()
        {
            _signalBus.TryUnsubscribe<GameResetSignal>(Despawn);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// DoTemperature runs twice so the scale follows Temperature after the move and again after
        /// lifecycle and drain change it, before DoAlive checks for zero.
        /// </summary>
        public void Tick()
        {
            DoPosition();
            DoTemperature();
            DoAnimation();
            DoLifecycle();
            DoDrain();
            DoTemperature();
            DoAlive();
        }

        private void DoAlive()
        {
            // Fires each time Tick runs with Temperature at or below zero. The drained signal goes
            // out first, and only if a hurricane is touching the cloud at that moment.
            if (Temperature <= 0)
            {
                if (_hurricaneInContact)
                {
                    _signalBus.Fire(new CloudDrainedSignal(this));
                }

                _signalBus.Fire(new CloudDestroyedSignal(this));
            }
        }

        private void DoPosition()
        {
            _position = _position + (_velocity * Consts.timeStep);

            // A non-null area means the cloud is over land, which lets DoDrain act.
            _isOverLand = _mapManager.GetCurrentArea(_position) != null;

            gameObject.transform.position = _position;
        }

        private void DoLifecycle()
        {
            // _liveTimer advances only while Temperature is at the peak, so the lifetime counts
            // only time held at the maximum. Once the timer exceeds _liveTime, the rate flips
            // negative and stays negative. Example: a rate of 0.3 adds 0.3 × timeStep per tick
            // while growing and subtracts the same amount afterwards.
            if (Temperature >= _maxTemp)
            {
                Temperature = _maxTemp;
                _liveTimer += Consts.timeStep;
            }

            var growthRate = _liveTimer > _liveTime ? -_growthRate : _growthRate;

            Temperature += growthRate * Consts.timeStep;
        }

        private void DoDrain()
        {
            if (!_hurricaneInContact && !_isOverLand)
            {
                return;
            }

            // A water-vapour aggregate of zero or less makes the drain zero, so contact then
            // leaves Temperature unchanged.
            var growthRate = _skillsManager.SkillsAggregate.WaterVapor <= 0 ? 0f : Consts.waterVaporDrainRate;

            Temperature -= growthRate * Consts.timeStep;
        }

        private void DoTemperature()
        {
            // The scale equals Temperature on every axis, so a fresh cloud at 0.01 is almost
            // invisible and one at 8 has scale 8.
            _scale.x = Temperature;
            _scale.y = Temperature;
            _scale.z = Temperature;

            this.transform.localScale = _scale;
        }

        private void DoAnimation()
        {
            // Crossfades two sprite layers. Each alpha moves 0.016 per tick toward 0 or 1. When a
            // layer fades out, it takes a random sprite from Clouds index 0 or 1, so Clouds needs
            // at least two entries, and starts fading back in. The two flags start opposite, so
            // one layer fades in while the other fades out.
            if (Cloud1 && Cloud2)
            {
                _cloud1Color = Cloud1.color;
                _cloud2Color = Cloud2.color;

                if (!_flipCloud1)
                {
                    _cloud1Color.a -= 0.016f;
                }
                else
                {
                    _cloud1Color.a += 0.016f;
                }

                if (!_flipCloud2)
                {
                    _cloud2Color.a -= 0.016f;
                }
                else
                {
                    _cloud2Color.a += 0.016f;
                }

                if (_cloud1Color.a <= 0)
                {
                    _cloud1Color.a = 0f;
                    Cloud1.sprite = Clouds[UnityEngine.Random.Range(0, 2)];
                    _flipCloud1 = true;
                }

                if (_cloud1Color.a >= 1)
                {
                    _cloud1Color.a = 1f;
                    _flipCloud1 = false;
                }

                if (_cloud2Color.a <= 0)
                {
                    _cloud2Color.a = 0f;
                    Cloud2.sprite = Clouds[UnityEngine.Random.Range(0, 2)];
                    _flipCloud2 = true;
                }

                if (_cloud2Color.a >= 1)
                {
                    _cloud2Color.a = 1f;
                    _flipCloud2 = false;
                }

                Cloud1.color = _cloud1Color;
                Cloud2.color = _cloud2Color;
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.tag == "Hurricane")
            {
                _hurricaneInContact = true;

                _signalBus.Fire(new CloudEnterSignal(collision.gameObject, this));
            }
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            if (collision.gameObject.tag == "Hurricane")
            {
                _hurricaneInContact = false;

                _signalBus.Fire(new CloudExitSignal(collision.gameObject, this));
            }
        }
    }
}
