using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a coroutine on its owner and keeps the last value it yielded, so a caller can wait on
/// coroutine and then read result.
/// </summary>
public class CoroutineWithData
{
    private Coroutine _coroutine;
    private object _result;
    private IEnumerator _target;

    public Coroutine coroutine
    {
        get
        {
            return _coroutine;
        }
    }

    public object result
    {
        get
        {
            return _result;
        }
    }

    public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
    {
        _target = target;
        _coroutine = owner.StartCoroutine(Run());
    }

    /// <summary>
    /// Steps the target and yields each of its values on, so the engine waits on them as usual.
    /// </summary>
    private IEnumerator Run()
    {
        while (_target.MoveNext())
        {
            _result = _target.Current;
            yield return _result;
        }
    }
}
