export function initEdsModal(modal, dotNet) {
    if (!modal) return;
    modal.addEventListener('modal-opened', () => dotNet.invokeMethodAsync('OnModalOpened'));
    modal.addEventListener('modal-closed', () => dotNet.invokeMethodAsync('OnModalClosed'));
}
