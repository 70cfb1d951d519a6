/*
 * Four navigation buttons, valued zero through three in declaration order.
 */
using UnityEngine;

public enum NavBtn
{
	ToHome, ToStage, ToRetry, ToNext
};
