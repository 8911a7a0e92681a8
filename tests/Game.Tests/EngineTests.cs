/*
 * Steps two components on the engine loop. BootLoader shows the loading screen only once its
 * ScreenService field is set. KeepRelativePosition holds a follower's world offset from a pivot
 * while the pivot's parent turns under rotated and scaled parents. Each test wires fields with
 * Serialized.Set, advances with Frames and then checks state.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Gardador.SBW.Tests
{
    public class EngineTests : EngineTest
    {
        [Fact]
        public void BootLoaderShowsTheLoadingScreenTheFrameAfterTheScreenServiceIsThere()
        {
            var loading = new GameObject("Loading", typeof(CanvasGroup), typeof(LoadingController)).GetComponent<LoadingController>();
            Serialized.Set(loading, "canvasGroup", loading.GetComponent<CanvasGroup>());
            loading.Hide();
            var screenService = new GameObject("ScreenService").AddComponent<ScreenService>();
            Serialized.Set(screenService, "loadingController", loading);
            var bootLoader = new GameObject("BootLoader").AddComponent<BootLoader>();

            // Three frames without a screen service leave the screen hidden; setting the field is
            // what lets the next frame show it.
            Frames(3);
            Assert.False(loading.IsActive);

            Serialized.Set(bootLoader, "screenService", screenService);
            Frames(1);
            Assert.True(loading.IsActive);
        }

        [Fact]
        public void KeepRelativePositionKeepsItsWorldOffsetUnderRotatedAndScaledParents()
        {
            var pivotParent = new GameObject("PivotParent").transform;
            pivotParent.position = new Vector3(10f, 0f, 0f);
            var pivot = new GameObject("Pivot").transform;
            pivot.SetParent(pivotParent, false);
            pivot.localPosition = new Vector3(0f, 0f, 5f);

            var followerParent = new GameObject("FollowerParent").transform;
            followerParent.position = new Vector3(0f, 2f, 0f);
            followerParent.rotation = Quaternion.Euler(0f, 90f, 0f);
            followerParent.localScale = new Vector3(2f, 2f, 2f);
            var follower = new GameObject("Follower").AddComponent<KeepRelativePosition>();
            follower.transform.SetParent(followerParent, false);
            follower.transform.localPosition = new Vector3(1f, 0f, 0f);
            Serialized.Set(follower, "pivot", pivot.gameObject);

            // The follower parent's 90° turn maps (1,0,0) to (0,0,-1); scaled by 2 and moved by
            // (0,2,0), that gives (0,2,-2). The pivot sits at (10,0,5), so the offset held is
            // (-10,2,-7).
            Frames(1);
            AssertNear(new Vector3(0f, 2f, -2f), follower.transform.position);

            pivotParent.rotation = Quaternion.Euler(0f, 90f, 0f);
            Frames(1);
            AssertNear(new Vector3(15f, 0f, 0f), pivot.position);
            // (15,0,0)+(-10,2,-7)=(5,2,-7). Relative to the follower parent this is (5,0,-7),
            // which turns back by 90° to (7,0,5) and, halved for scale 2, gives (3.5,0,2.5).
            AssertNear(new Vector3(5f, 2f, -7f), follower.transform.position);
            AssertNear(new Vector3(3.5f, 0f, 2.5f), follower.transform.localPosition);
        }

        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // The tolerance absorbs float error from the rotations.
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + " but was " + actual);
        }
    }
}
