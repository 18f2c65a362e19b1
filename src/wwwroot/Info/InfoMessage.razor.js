export function initInfoMessage(message, dotNet) {
    message?.addEventListener('action-clicked', () => dotNet.invokeMethodAsync('OnActionClicked'));
}
