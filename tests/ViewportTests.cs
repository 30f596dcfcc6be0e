/*
 * Checks that UIViewport turns two corner transforms into a camera rect and size. The source
 * camera spans 0..800 by 0..600 in world units, so corners map one to one to screen pixels.
 */
using UnityEngine;
using Xunit;

public class ViewportTests
{
	[Fact]
	public void ViewportFollowsItsTwoCorners()
	{
		Engine.Reset();
		Screen.width = 800;
		Screen.height = 600;
		var source = new GameObject( "Source" ).AddComponent<Camera>();
		source.orthographicSize = 300;
		source.transform.position = new Vector3( 400, 300, 0 );
		var viewport = new GameObject( "Viewport" ).AddComponent<Camera>().gameObject.AddComponent<UIViewport>();
		viewport.sourceCamera = source;
		viewport.fullSize = 2;
		viewport.topLeft = new GameObject( "TL" ).transform;
		viewport.topLeft.position = new Vector3( 100, 500, 0 );
		viewport.bottomRight = new GameObject( "BR" ).transform;
		viewport.bottomRight.position = new Vector3( 300, 200, 0 );

		Engine.Frame( Player.FRAME );

		Rect rect = viewport.camera.rect;
		// x = 100/800 = 0.125, width = 200/800 = 0.25, y = 200/600, height = 300/600 = 0.5.
		Assert.Equal( 0.125f, rect.x, 3 );
		Assert.Equal( 1f / 3f, rect.y, 3 );
		Assert.Equal( 0.25f, rect.width, 3 );
		Assert.Equal( 0.5f, rect.height, 3 );
		Assert.Equal( 1f, viewport.camera.orthographicSize, 3 );
	}
}
