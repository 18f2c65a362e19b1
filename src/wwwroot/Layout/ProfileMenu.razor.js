export function initProfileMenu(menu, dotNet, user, myAccountAction, signOutAction, tenants) {
    if (!menu) return;
    Object.assign(menu, { user, myAccountAction, signOutAction, tenants });
    menu.addEventListener('tenant-clicked', event => dotNet.invokeMethodAsync('OnTenantClicked', event.detail));
    menu.addEventListener('search-term-changed', event => dotNet.invokeMethodAsync('OnSearchTermChanged', event.detail));
}
