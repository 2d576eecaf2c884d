using System.Collections;

/// <summary>
/// The platform's start-up, run as a coroutine by WSceneLoadGame.
/// </summary>
public interface ILoadGame {
	IEnumerator StartInit();
}
