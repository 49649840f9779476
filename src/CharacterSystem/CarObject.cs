/*
 * A BaseCharacter that follows slower traffic. Each frame it casts a ray 8 units forward from half
 * a unit above its position. When the ray hits another CarObject, it saves its own speed and takes
 * that car's speed. It restores the saved speed once the ray hits nothing.
 */
using CharacterSystem;
using UnityEngine;

namespace CharacterSystem
{
    public class CarObject : BaseCharacter
    {
        private Transform _tr;

        private RaycastHit _hit;

        private Vector3 _posfixUp = new Vector3(0f, 0.5f, 0f);

        private float _maxDistance = 8f;

        private float _tempSpeed;

        private bool _isSpeedChanged;

        void Start()
        {
            _tr = GetTransform();
        }

        void Update()
        {
            CheckObstacle();
        }

        public void CheckObstacle()
        {
            Vector3 raypos = _tr.position + _posfixUp;
            if (Physics.Raycast(raypos, _tr.forward, out _hit, _maxDistance))
            {
                // Speed is saved only on the first car hit, so later hits never overwrite it. For
                // example, a car at speed 5 behind one at 3 drives at 3, then returns to 5 when
                // the path clears.
                if (_isSpeedChanged == false)
                {
                    var car = _hit.collider.GetComponent<CarObject>();
                    if (car != null)
                    {
                        _isSpeedChanged = true;
                        _tempSpeed = MovementController.GetCurrentSpeed();
                        MovementController.SetCurrentSpeed(car.MovementController.GetCurrentSpeed());
                    }
                }
            }
            else
            {
                // Only a clear ray restores speed; hitting a non-car object leaves the borrowed
                // speed in place.
                if (_isSpeedChanged == true)
                {
                    _isSpeedChanged = false;
                    MovementController.SetCurrentSpeed(_tempSpeed);
                }
            }
        }
    }
}
