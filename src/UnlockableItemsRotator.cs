using UnityEngine;

/// <summary>
/// Shows one item at a time; the next and previous buttons turn through the items, wrapping
/// around.
/// </summary>
public class UnlockableItemsRotator : MonoBehaviour {
	public UnlockableItem[] items;
	public int currentIndex;

	public delegate void ItemSelected(int index, UnlockableItem item);
	public event ItemSelected OnItemSelected;

	public void ShowCurrentItem() {
		for (int i = 0; i < items.Length; i++) {
			items[i].gameObject.SetActive(i == currentIndex);
		}
		UnlockableItem item = items[currentIndex];
		if (OnItemSelected != null) {
			OnItemSelected(currentIndex, item);
		}
	}

	public void OnNextClicked() {
		currentIndex = (currentIndex + 1) % items.Length;
		ShowCurrentItem();
	}

	public void OnPreviousClicked() {
		currentIndex = (currentIndex - 1 + items.Length) % items.Length;
		ShowCurrentItem();
	}
}
