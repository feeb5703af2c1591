/*
 * Declares event handler delegates, with and without a CEvent argument.
 */
using UnityEngine;

namespace LormeVel.FLE
{
	public delegate void DataEventHandlerFunction(CEvent e);
	public delegate void EventHandlerFunction();
}
