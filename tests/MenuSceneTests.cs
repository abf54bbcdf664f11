/*
 * Tests menu scene switching with and without a MenuPreloadManager, the room transition's timing,
 * and the in-app store panel, using the fake engine's scene registry and frame stepping. Preloaded
 * menu scenes stay loaded and swap which contents object is active, while scenes outside the
 * preload list load directly. Unlike the room test classes, this one does not check the error log
 * after each test, which lets the last test expect a logged error.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menu scene preloading and the store panel.
/// </summary>
public class MenuSceneTests : SceneTest
{
	/// <summary>Counts how often its object is shown.</summary>
	class ShowCounter : MonoBehaviour
	{
		/// <summary>
		/// Incremented in OnEnable, so it counts activations rather than how long the object stays
		/// shown.
		/// </summary>
		public int m_shown;

		void OnEnable()
		{
			m_shown++;
		}
	}

	/// <summary>A menu scene's root, made in the scene active or loading; it registers once its contents are set.</summary>
	static MenuPreloadChild MakeMenuScene(string sceneName)
	{
		// The root stays inactive while the component is added, so the component's enable-time
		// startup waits until m_sceneContents is set; reactivating the root runs it.
		var root = new GameObject(sceneName);
		root.SetActive(false);
		var contents = new GameObject(sceneName + "Contents");
		contents.transform.parent = root.transform;
		var child = root.AddComponent<MenuPreloadChild>();
		child.m_sceneContents = contents;
		root.SetActive(true);
		return child;
	}

	[Fact]
	public void PreloadedMenuScenesAreShownOneAtATime()
	{
		SceneManager.LoadScene("MainMenu");
		new GameObject("Preloader").AddComponent<MenuPreloadManager>().m_menuScenes = new[] { "MainMenu", "Shop" };
		MenuPreloadChild menu = MakeMenuScene("MainMenu");
		MenuPreloadChild shop = null;
		// Shop is built only when the preloader loads it, so shop stays null until the first frame
		// runs.
		EngineHost.RegisterScene("Shop", () => shop = MakeMenuScene("Shop"));

		// After one frame both scenes exist, but only the active scene's contents are shown.
		EngineHost.RunFrame();
		Assert.False(shop.m_sceneContents.activeSelf);
		Assert.True(menu.m_sceneContents.activeSelf);

		menu.GoToScene("Shop");
		Assert.False(menu.m_sceneContents.activeSelf);
		Assert.True(shop.m_sceneContents.activeSelf);
		Assert.Equal("Shop", SceneManager.GetActiveScene().name);

		shop.GoToScene("MainMenu");
		Assert.False(shop.m_sceneContents.activeSelf);
		Assert.True(menu.m_sceneContents.activeSelf);

		// Room1 is not in the preload list, so it loads as a normal scene change.
		menu.GoToScene("Room1");
		Assert.Equal("Room1", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void WithoutPreloaderASceneLoadsDirectly()
	{
		MenuPreloadChild menu = MakeMenuScene("MainMenu");

		menu.GoToScene("Shop");

		Assert.Equal("Shop", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void RoomTransitionPlaysThenTheTransitionManagerLoadsTheRoom()
	{
		new GameObject("Player").AddComponent<PlayerInfo>();
		new GameObject("Inventory").AddComponent<InventoryManager>();
		var fade = new GameObject("Fade").AddComponent<Animator>();
		var manager = new GameObject("Transitions").AddComponent<Animator>();
		manager.gameObject.AddComponent<TransitionManager>();
		RoomLoader loader = new GameObject("Loader").AddComponent<RoomLoader>();
		loader.m_roomTransition = fade.gameObject.AddComponent<TransitionDelegate>();
		loader.m_numberOfTutorialLevels = 0;
		loader.m_rooms.Add("Room0");

		loader.TransitionToRoom();
		Assert.Equal("Transition", fade.currentState);
		// These frame counts bracket the timings: the manager's animator has not started after 45
		// frames, plays Transition by frame 55, and the room becomes active only by frame 110.
		EngineHost.RunFrames(45);
		Assert.Null(manager.currentState);

		EngineHost.RunFrames(10);
		Assert.Equal("Transition", manager.currentState);
		Assert.NotEqual("Room0", SceneManager.GetActiveScene().name);

		EngineHost.RunFrames(55);
		Assert.Equal("Room0", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void StorePanelShowsItsProductAndOnlyAPaidAnswerGivesIt()
	{
		var icon = new Sprite();
		var store = new GameObject("Store").AddComponent<IAPStoreManager>();
		var product = new IAPStoreManager.Product();
		product.m_productId = "gems";
		product.m_icon = icon;
		product.m_price = "$0.99";
		product.m_itemName = "Gems";
		product.m_amount = 50;
		store.m_products = new[] { product };
		var inventory = new GameObject("Inventory").AddComponent<InventoryManager>();
		EngineHost.RegisterResource("InventoryItems/Gems", EngineHost.MakePrefab("Gems").AddComponent<InventoryItem>().gameObject);

		var overlayManager = new GameObject("OverlayManager").AddComponent<WaitForActionOverlay>();
		overlayManager.m_overlay = new GameObject("Overlay");
		overlayManager.m_overlay.SetActive(false);
		var shown = overlayManager.m_overlay.AddComponent<ShowCounter>();

		var panel = new GameObject("Panel").AddComponent<IAPStorePanel>();
		panel.m_productId = "gems";
		var iconObject = new GameObject("Icon");
		iconObject.transform.parent = panel.transform;
		var image = iconObject.AddComponent<Image>();
		iconObject.AddComponent<IAPIcon>();
		var labelObject = new GameObject("Price");
		labelObject.transform.parent = panel.transform;
		var label = labelObject.AddComponent<SuperTextMesh>();
		labelObject.AddComponent<IAPPriceLabel>();
		EngineHost.RunFrame();

		Assert.Same(icon, image.sprite);
		Assert.Equal("$0.99", label.Text);

		// Buy shows the overlay once, and the overlay is hidden again by the time Buy returns.
		panel.Buy();
		Assert.Equal(1, shown.m_shown);
		Assert.False(overlayManager.m_overlay.activeSelf);

		bool? answer = null;
		// By default the billing stub answers unpaid, so the callback hears false and no gems are
		// given.
		store.BuyProduct("gems", paid => answer = paid);
		Assert.False(answer);
		Assert.Equal(0, inventory.GetItemCount("Gems"));

		// The item is given before the caller hears the answer.
		AppStore.Billing.answersPaid = true;
		// The static answer is restored in finally, so a failing call cannot leave later tests
		// answered as paid.
		try
		{
			store.BuyProduct("gems", paid => answer = paid && inventory.GetItemCount("Gems") == 50);
		}
		finally
		{
			AppStore.Billing.answersPaid = false;
		}
		Assert.True(answer);
	}

	[Fact]
	public void StorePanelWithoutProductIdLogsIt()
	{
		// A panel without a product id logs an error on its first frame.
		new GameObject("Panel").AddComponent<IAPStorePanel>();
		EngineHost.RunFrame();

		Assert.Contains("IAPStorePanel does not have a productId set", Debug.errors);
	}
}
