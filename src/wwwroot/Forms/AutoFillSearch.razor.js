export function initAutoFillSearch(picker, dotNet, defaultItem) {
    if (!picker) return;
    picker.defaultItem = defaultItem;
    picker.addEventListener('search-term-changed', event => dotNet.invokeMethodAsync('OnSearchTermChanged', event.detail));
    picker.addEventListener('item-selected', event => dotNet.invokeMethodAsync('OnSingleItemSelected', event.detail));
    picker.addEventListener('items-selected', event => dotNet.invokeMethodAsync('OnMultipleItemsSelected', event.detail));
    picker.addEventListener('items-cleared', () => dotNet.invokeMethodAsync('OnItemsCleared'));
    picker.addEventListener('view-more-clicked', () => dotNet.invokeMethodAsync('OnViewMoreClicked'));
}

export function updateDropdownItems(picker, items) {
    if (picker) picker.items = items;
}

export function updateSelectedItems(picker, items) {
    if (picker) picker.selectedItems = items;
}

export function clearSelectedItems(picker) {
    picker?.clear();
}
