/*
 * Destroys the main UI root and every grouped singleton, waits for the end of the frame, reruns
 * the runtime initialize hooks, then reloads the first scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;




public class LogoutSceneScript : MonoBehaviour
{
  IEnumerator Start()
  {
    if (null != MonoStaticUI<UIMainRoot>.Instance)
      DestroyImmediate(MonoStaticUI<UIMainRoot>.Instance.gameObject);

    MonoSingletonGroup.DestroyImmediate();

    yield return new WaitForEndOfFrame();
    GlobalUtils.CallRuntimeInitializeOnLoadMethods();
    SceneManager.LoadScene(0);
  }
}
