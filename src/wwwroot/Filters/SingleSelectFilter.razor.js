export { initMultiSelectFilter as initSingleSelectFilter } from './MultiSelectFilter.razor.js';

export function closeDropdown(filter) {
    filter?.close();
}
