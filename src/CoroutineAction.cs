/*
 * Wraps a coroutine as a chain action. Execute runs it on the context MonoBehaviour, and the next
 * actions run only after the coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineAction : ExecutingAction
{
  protected IEnumerator coroutine;
  private readonly MonoBehaviour monoBehaviour;

  public CoroutineAction(MonoBehaviour contextMonoBehaviour, IEnumerator coroutine)
  {
    this.coroutine = coroutine;
    this.monoBehaviour = contextMonoBehaviour;
  }

  /// <summary>
  /// For subclasses, which must set coroutine before Execute runs.
  /// </summary>
  protected CoroutineAction(MonoBehaviour contextMonoBehaviour)
  {
    this.monoBehaviour = contextMonoBehaviour;
  }

  private IEnumerator ExecutableCoroutine()
  {
    // Waits for the whole inner coroutine, then triggers the chain.
    yield return monoBehaviour.StartCoroutine(coroutine);
    InvokeNextActions();
  }


  public override void Execute()
  {
    monoBehaviour.StartCoroutine(ExecutableCoroutine());
  }
}
