export function initToastComponent(toast, dotNet) {
    toast?.addEventListener('dismiss-clicked', () => dotNet.invokeMethodAsync('OnDismissButtonClicked'));
}
