export function initMultiSelectFilter(filter, dotNet) {
    if (!filter) return;
    filter.addEventListener('filter-opened', () => dotNet.invokeMethodAsync('OnFilterOpened'));
    filter.addEventListener('filter-closed', () => dotNet.invokeMethodAsync('OnFilterClosed'));
    filter.addEventListener('search-term-changed', event => dotNet.invokeMethodAsync('OnSearchTermChanged', event.detail));
}
