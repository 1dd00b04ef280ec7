using System.Collections.Generic;
using UnityEngine;

namespace Obnedor {
/// <summary>
/// UICenterOnChild のページインデックスを取得する
/// SpringPanel の onFinished イベントを使用する
/// </summary>
public class PageCounter : MonoBehaviour {

	/// <summary>
	/// centering object
	/// </summary>
	public UICenterOnChild centerOnChild;

	/// <summary>
	/// 先頭にあるページ
	/// </summary>
	public GameObject[] firstPages;

	/// <summary>
	/// page list from Children
	/// </summary>
	private List<GameObject> pageList;




	/// <summary>
	/// page count updated event 
	/// </summary>
	public event System.Action onUpdatePageCount;

	/// <summary>
	/// currentPage is Number from left.
	/// </summary>
	public int currentPage {
		get;
		private set;
	}

	/// <summary>
	/// page max
	/// </summary>
	public int maxPage {
		// Counts the pages found under this object.
		get { return pageList.Count; }
	}




	/// <summary>
	/// Falls back to the UICenterOnChild on this object. onFinished is assigned, not added, so any
	/// earlier handler is replaced.
	/// </summary>
	void Awake() {
		// get objects
		if(centerOnChild == null) {
			centerOnChild = gameObject.GetComponent<UICenterOnChild>();
		}

		// initialize
		if(firstPages != null && firstPages.Length > 0) {
			// firstPages only seeds the list. Start replaces it with the direct children.
			pageList = new List<GameObject>(firstPages);
		}
		else {
			pageList = new List<GameObject>();
		}
		currentPage = 0;

		// set Event
		centerOnChild.onFinished = UpdatePageCount;
	}

	void Start() {
		ReSearchPageFromChildren();

	}

	void Update() {
	}


	/// <summary>
	/// pages searching from Children
	/// </summary>
	public void ReSearchPageFromChildren() {
		// Rebuilds the page list from direct children sorted by name. String.CompareTo puts
		// "Page10" before "Page2".
		pageList.Clear();

		// get pages from children
		foreach(Transform tr in this.transform.GetComponentsInChildren<Transform>()) {
			// GetComponentsInChildren also returns this object, deeper descendants and, by
			// default, only active ones. Only direct children pass.
			if(tr.parent == this.transform) {
				if(pageList.Contains(tr.gameObject) == false) {
					pageList.Add(tr.gameObject);
				}
			}
		}

		// sort by from name of child objects
		pageList.Sort((x, y) => x.name.CompareTo(y.name));

		// initialize
		UpdatePageCount();
	}


	private void UpdatePageCount() {

		// currentPage is 1-based. It is 0 when the centered object is not a page.
		if(pageList.Contains(centerOnChild.centeredObject)) {
			// Find Index
			currentPage = pageList.FindIndex((GameObject obj) => { return obj == centerOnChild.centeredObject; }) + 1;
		}
		else {
			currentPage = 0;
		}

		// invoke
		if(onUpdatePageCount != null) {
			onUpdatePageCount();
		}
	}
}
}
