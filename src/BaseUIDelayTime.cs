/*
 * An action with no visible effect that only takes up time, as in a sequence.
 */
using UnityEngine;

public class BaseUIDelayTime : BaseUIAction {
}
