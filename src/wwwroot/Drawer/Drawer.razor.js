export function open(drawer) {
    drawer?.open();
}

export function close(drawer) {
    drawer?.close();
}

export function toggle(drawer) {
    drawer?.toggle();
}
