export function initDateRangeFilter(filter, dotNet) {
    if (!filter) return;
    filter.addEventListener('filter-opened', () => dotNet.invokeMethodAsync('OnFilterOpened'));
    filter.addEventListener('filter-closed', () => dotNet.invokeMethodAsync('OnFilterClosed'));
}
