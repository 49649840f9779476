/*
 * Each frame copies this object's current movement speed onto a target MovementController set
 * through SetTransferTarget. Passing null stops the copying.
 */
using UnityEngine;

public class TransferForwardSpeed : MonoBehaviour
{
    private MovementController _moveController;
    private MovementController _moveControllerTarget;
    private bool _canTrasfer;
    
    void Start()
    {
        _moveController = GetComponent<MovementController>();
    }
    
    void Update()
    {
        if (!_canTrasfer)
            return;
        
        _moveControllerTarget.SetCurrentSpeed(_moveController.GetCurrentSpeed());
    }

    /// <summary>
    /// Before linking, both animators restart their current layer-0 state from the beginning, so
    /// the two objects' animations run in step.
    /// </summary>
    public void SetTransferTarget(MovementController target)
    {
        _moveControllerTarget = target;
        if (_moveControllerTarget != null)
        {
            var anim = target.GetComponent<Animator>();
            var myAnim = GetComponent<Animator>();
            anim.Play(anim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
            myAnim.Play(myAnim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
        }
        
        _canTrasfer = _moveControllerTarget != null;
    }
}
